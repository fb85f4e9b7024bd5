/*
 * Task-based counterpart of ISetProviderService that yields finished KeyDescriptionTuple display
 * entries instead of set members, so callers await the tuples directly.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using Talrotro.FunctionBuilder.Common.Tuples;

namespace Talrotro.FunctionBuilder.Metadata.Interfaces
{
    public interface ISetProviderTaskService<T> 
    {
        Task<IEnumerable<KeyDescriptionTuple>> GetValuesOfSet(IFunctionData functionData = null);
    }
}
