using System;

namespace Talrotro.FunctionBuilder.Common.Text
{
    /// <summary>
    /// How a run of text is emphasised.
    /// </summary>
    [Flags]
    public enum TextDecorationEnum
    {
        None = 0,
        Bold = 1,
        Underline = 2
    }
}
