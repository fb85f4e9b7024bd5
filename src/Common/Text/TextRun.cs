namespace Talrotro.FunctionBuilder.Common.Text
{
    /// <summary>
    /// A piece of structured text, such as part of a function prompt, with its emphasis and colours.
    /// </summary>
    public class TextRun
    {
        public string Text { get; set; }
        public TextDecorationEnum Decorations { get; set; }
        public TextColorSchemeEnum TextColorScheme { get; set; }
    }
}
