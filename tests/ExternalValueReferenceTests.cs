/*
 * Checks that ExternalValueReferenceParser tells references from literal text by the rules of the
 * hosting application it is set to. Each call to Parser builds a fresh Unity container that
 * registers the Excel and Word reference parsers. It installs that container as the static
 * DiContainerProvider.Container, resolves the parser from it and sets HostingApp before any check
 * runs. A parser whose host is left as NA throws instead of answering.
 */
using System;
using Talrotro.FunctionBuilder.Common.Enumerations;
using Talrotro.FunctionBuilder.Common.Parsers;
using Talrotro.FunctionBuilder.Metadata.Di;
using Talrotro.FunctionBuilder.Metadata.Parsers;
using Unity;
using Xunit;

namespace Talrotro.FunctionBuilder.Metadata.Tests
{
    /// <summary>
    /// Runs in the one-at-a-time collection because Parser replaces the static container that other
    /// test classes also use.
    /// </summary>
    [Collection(StaticStateCollection.Name)]
    public class ExternalValueReferenceTests
    {
        private static ExternalValueReferenceParser Parser(HostingAppEnum hostingApp)
        {
            // Test mode is switched on before the container is swapped in, as every test in the
            // static-state collection does.
            DiContainerProvider.IsTestMode = true;
            var container = new UnityContainer();
            container.RegisterType<IExcelRefAndRangeParser, ExcelRefAndRangeParser>();
            container.RegisterType<IWordBookmarkReferenceParser, WordBookmarkReferenceParser>();
            DiContainerProvider.Container = container;
            var parser = DiContainerProvider.Container.Resolve<ExternalValueReferenceParser>();
            parser.HostingApp = hostingApp;
            return parser;
        }

        [Theory]
        [InlineData(HostingAppEnum.WindowsExcel, "b2", true)]
        [InlineData(HostingAppEnum.WindowsExcel, "$A$1:C$10", true)]
        [InlineData(HostingAppEnum.WindowsExcel, "Sheet1!A1", true)]
        [InlineData(HostingAppEnum.WindowsExcel, "'My Sheet'!A1:B2", true)]
        [InlineData(HostingAppEnum.WindowsExcel, "My Sheet!A1", false)]
        [InlineData(HostingAppEnum.WindowsExcel, "IBM US Equity", false)]
        [InlineData(HostingAppEnum.UnknownWindows, "B2", true)]
        [InlineData(HostingAppEnum.WindowsWord, "Total_2026", true)]
        [InlineData(HostingAppEnum.WindowsWord, "2026 total", false)]
        public void ReferencesAreToldFromLiteralsByTheHostsRules(HostingAppEnum hostingApp, string text, bool isReference)
        {
            // Under Excel, a sheet name containing a space is a reference only when quoted, so
            // "'My Sheet'!A1:B2" passes and "My Sheet!A1" does not. Under Word, "Total_2026"
            // counts as a reference but "2026 total" does not.
            Assert.Equal(isReference, Parser(hostingApp).GetIsExternalValueReference(text));
        }

        [Fact]
        public void UnsetHostingAppThrows()
        {
            // With the host left unset, even a plain "A1" raises ApplicationException rather than
            // returning false.
            Assert.Throws<ApplicationException>(() => Parser(HostingAppEnum.NA).GetIsExternalValueReference("A1"));
        }
    }
}
