namespace Talrotro.FunctionBuilder.Common.Parsers
{
    /// <summary>
    /// Recognises Word bookmark names.
    /// </summary>
    public interface IWordBookmarkReferenceParser
    {
        bool GetIsBookmarkReference(string s);
    }
}
