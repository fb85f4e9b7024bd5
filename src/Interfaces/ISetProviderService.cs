/*
 * Declares a synchronous source of set members of type T, optionally narrowed by the function data
 * being edited, which defaults to null.
 */
using System.Collections.Generic;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;

namespace Talrotro.FunctionBuilder.Metadata.Interfaces
{
    public interface ISetProviderService<T>
    {
        IEnumerable<IParameterValueMember<T>> GetValuesOfSet(IFunctionData functionData = null);
    }
}
