namespace Talrotro.FunctionBuilder.Common.Enumerations
{
    /// <summary>
    /// How a parameter's value is quoted when a call is built.
    /// </summary>
    public enum QuoteModeEnum
    {
        /// <summary>
        /// Not set; the default.
        /// </summary>
        Unknown
    }
}
