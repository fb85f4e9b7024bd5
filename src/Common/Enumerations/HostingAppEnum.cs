namespace Talrotro.FunctionBuilder.Common.Enumerations
{
    /// <summary>
    /// The application that hosts the function builder.
    /// </summary>
    public enum HostingAppEnum
    {
        /// <summary>
        /// Not set; the default.
        /// </summary>
        NA,
        WindowsExcel,
        WindowsWord,
        UnknownWindows
    }
}
