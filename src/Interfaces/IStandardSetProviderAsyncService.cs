using System;
using System.Collections.Generic;
using Talrotro.FunctionBuilder.Common.Tuples;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;

namespace Talrotro.FunctionBuilder.Metadata.Interfaces
{
    /// <summary>
    /// Supplies the allowed values of a set following the Begin/End async pattern.
    /// </summary>
    public interface IStandardSetProviderAsyncService
    {
        /// <summary>
        /// serviceParameters holds the parameter's AsyncValuesServiceParameters, or null.
        /// </summary>
        IAsyncResult BeginGetValuesOfSet(IFunctionData functionData, Dictionary<string, string> serviceParameters);
        IEnumerable<KeyDescriptionTuple> EndGetValuesOfSet(IAsyncResult result);
    }
}
