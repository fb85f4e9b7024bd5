namespace Talrotro.FunctionBuilder.Common.Enumerations
{
    /// <summary>
    /// The data type of a parameter's values in a function call.
    /// </summary>
    public enum BbParameterDataTypeEnum
    {
        /// <summary>
        /// Not set; the default.
        /// </summary>
        Unknown,
        Integer,
        String,
        DecimalNumber,
        Number,
        Date,
        Datetime,
        Alphanumeric
    }
}
