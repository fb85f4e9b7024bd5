using System;

namespace Talrotro.FunctionBuilder.Metadata.Enumerations
{
    /// <summary>
    /// These flags are used by help servers to indicate particular behavior that is expected of their functions
    /// </summary>
    [Flags]
    public enum BbFunctionFlagsEnum
    {
        /// <summary>
        /// A flags enum, so values combine by bitwise OR; None means no special behavior.
        /// </summary>
        None = 0,
        HistoricalFieldsOnly = 1,
        BulkFieldsOnly = 2,
        /// <summary>
        /// Values are powers of two so each flag stays a separate bit.
        /// </summary>
        PipeDelimitedValues = 4,        
    }

}
