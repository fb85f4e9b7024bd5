namespace Talrotro.FunctionBuilder.Common.Text
{
    /// <summary>
    /// The colours a run of text is shown in.
    /// </summary>
    public enum TextColorSchemeEnum
    {
        /// <summary>
        /// The usual colours; the default.
        /// </summary>
        Default,
        Alternate2
    }
}
