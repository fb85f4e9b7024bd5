namespace Talrotro.FunctionBuilder.Common.Tuples
{
    /// <summary>
    /// What choosing a display entry does beyond entering its key.
    /// </summary>
    public enum KeyDescriptionActionEnum
    {
        /// <summary>
        /// Nothing more; the default.
        /// </summary>
        None
    }
}
