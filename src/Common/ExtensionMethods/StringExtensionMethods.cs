using System.Linq;

namespace Talrotro.FunctionBuilder.Common.ExtensionMethods
{
    public static class StringExtensionMethods
    {
        /// <summary>
        /// True for null, empty, or text made only of white space and control characters.
        /// </summary>
        public static bool IsNullOrWhiteSpaceOrControls(this string s)
        {
            return s == null || s.All(c => char.IsWhiteSpace(c) || char.IsControl(c));
        }
    }
}
