using System.Text.RegularExpressions;

namespace Talrotro.FunctionBuilder.Common.Parsers
{
    /// <summary>
    /// A Word bookmark name: a letter first, then letters, digits or underscores, at most 40
    /// characters.
    /// </summary>
    public class WordBookmarkReferenceParser : IWordBookmarkReferenceParser
    {
        private static readonly Regex BookmarkName = new Regex(@"^\p{L}[\p{L}\p{Nd}_]{0,39}$");

        public bool GetIsBookmarkReference(string s)
        {
            return s != null && BookmarkName.IsMatch(s);
        }
    }
}
