using System.Text.RegularExpressions;

namespace Talrotro.FunctionBuilder.Common.Parsers
{
    /// <summary>
    /// An A1-style cell or cell:cell range, with optional '$' markers, optionally after a sheet name
    /// and '!'; a sheet name with spaces is quoted with "'". Case is ignored.
    /// </summary>
    public class ExcelRefAndRangeParser : IExcelRefAndRangeParser
    {
        private const string Cell = @"\$?[A-Z]{1,3}\$?[1-9][0-9]*";

        private static readonly Regex RefOrRange = new Regex(
            @"^(?:(?:'[^']+'|[^\s'!:]+)!)?" + Cell + "(?::" + Cell + ")?$",
            RegexOptions.IgnoreCase);

        public bool GetIsRefOrRange(string s)
        {
            return s != null && RefOrRange.IsMatch(s);
        }
    }
}
