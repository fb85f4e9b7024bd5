/*
 * Decides whether a text is a reference into the host document. It delegates to the Excel
 * reference-or-range parser or the Word bookmark parser according to HostingApp. Both parsers are
 * filled in by Unity through property injection, and HostingApp must be set before the first call.
 */
using System;
using Talrotro.FunctionBuilder.Common.Enumerations;
using Talrotro.FunctionBuilder.Common.Parsers;
using Unity;

namespace Talrotro.FunctionBuilder.Metadata.Parsers
{
    public class ExternalValueReferenceParser : IExternalValueReferenceParser
    {
        /*
         * START DEPENDENCY INJECTED
         */
        [Dependency]
        public IExcelRefAndRangeParser ExcelRefAndRangeParser { get; set; }

        [Dependency]
        public IWordBookmarkReferenceParser WordBookmarkReferenceParser { get; set; }

        /*
       * END DEPENDENCY INJECTED
       */

        public HostingAppEnum HostingApp { get; set; }

        public bool GetIsExternalValueReference(string s)
        {
            // NA means unset and throws. UnknownWindows is treated like Excel, and any other host
            // value returns false without parsing.
            if (HostingApp == HostingAppEnum.NA)
            {
                throw new ApplicationException("The HostingApp property has not been set in ExternalValueReferenceParser");
            }
            switch (HostingApp)
            {
                case HostingAppEnum.WindowsExcel:
                    return ExcelRefAndRangeParser.GetIsRefOrRange(s);
                case HostingAppEnum.WindowsWord:
                    return WordBookmarkReferenceParser.GetIsBookmarkReference(s);
                case HostingAppEnum.UnknownWindows:
                    return ExcelRefAndRangeParser.GetIsRefOrRange(s);
                default:
                    return false;
            }
        }
    }

}
