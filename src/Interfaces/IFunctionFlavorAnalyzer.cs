/*
 * Declares one operation that picks a function flavor from a function's metadata and its current
 * data; unlike IFunctionData.FunctionFlavor, the result is not nullable.
 */
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;
using Talrotro.FunctionBuilder.Common.Enumerations;


namespace Talrotro.FunctionBuilder.Metadata.Interfaces
{
    public interface IFunctionFlavorAnalyzer
    {
        FunctionFlavorEnum GetFunctionFlavor(IFunctionMetadata functionMetadata, IFunctionData functionData);
    }
}
