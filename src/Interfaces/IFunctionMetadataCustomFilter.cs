/*
 * Declares a per-parameter filter for an optional flavor;
 * IFunctionMetadata.GetOptionalParameterDisplayValues accepts one as its optional last argument.
 */
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;
using Talrotro.FunctionBuilder.Common.Enumerations;

namespace Talrotro.FunctionBuilder.Metadata.Interfaces
{
    public interface IFunctionMetadataCustomFilter
    {
        bool IsParameterAllowed(IParameterMetadata parameterMetadata, FunctionFlavorEnum? functionFlavor = null);
    }
}
