/*
 * Tests which optional parameters are offered while a function is being built, how typed text
 * narrows them, which parameters count as absent, and when a function's values may be saved. Most
 * tests use a PRICE function with a mandatory Security, a plain Fixed parameter not made by
 * Optional, and optional Currency and Date, plus any extras a test adds. Options collects just the
 * offered keys for comparison.
 */
using System.Collections.Generic;
using System.Linq;
using Talrotro.FunctionBuilder.Common.Enumerations;
using Talrotro.FunctionBuilder.Common.Tuples;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Elements;
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Interfaces;
using Xunit;
using static Talrotro.FunctionBuilder.Metadata.Tests.Build;

namespace Talrotro.FunctionBuilder.Metadata.Tests
{
    public class OptionalParameterTests
    {
        private class NoCurrencyFilter : IFunctionMetadataCustomFilter
        {
            public bool IsParameterAllowed(IParameterMetadata parameterMetadata, FunctionFlavorEnum? functionFlavor = null)
            {
                // Rejects only the Currency parameter, whatever the flavor.
                return parameterMetadata.Id != "Currency";
            }
        }

        private static IFunctionMetadata Price(params ParameterMetadata[] extra)
        {
            var date = Optional("Date");
            date.ShortDescription = "Pricing date";
            var parameters = new[] { Mandatory("Security"), new ParameterMetadata { Id = "Fixed" }, Optional("Currency"), date };
            return BuilderMetadata(Function("PRICE", parameters.Concat(extra).ToArray())).Get("PRICE");
        }

        /// <summary>
        /// Fills a fresh list through GetOptionalParameterDisplayValues and returns only the keys;
        /// flavor and filter default to none.
        /// </summary>
        private static IEnumerable<string> Options(IFunctionMetadata fmd, IFunctionData data, FunctionFlavorEnum? flavor = null, IFunctionMetadataCustomFilter filter = null)
        {
            var tuples = new List<KeyDescriptionTuple>();
            fmd.GetOptionalParameterDisplayValues(tuples, data, flavor, filter);
            return tuples.Select(t => t.Key);
        }

        [Fact]
        public void OnlyUserOptionsNotYetEnteredAreOffered()
        {
            var fmd = Price();

            // Currency already has a value, so only Date remains. Security and Fixed are not
            // offered here or in any other test.
            Assert.Equal(new[] { "Date" }, Options(fmd, Values(fmd, ("Currency", "USD"))));
        }

        [Theory]
        [InlineData("pric", "Date", false)]
        [InlineData("CURRENCY", "Currency", true)]
        public void TypedTextFiltersOnIdOrDescription(string typed, string offered, bool isExactMatch)
        {
            var fmd = Price();
            var data = Values(fmd, ("Currency", "USD"));
            // CurrentParameterValue holds the text the user is typing.
            data.CurrentParameterValue = typed;
            var tuples = new List<KeyDescriptionTuple>();

            fmd.GetOptionalParameterDisplayValues(tuples, data);

            Assert.Equal(offered, tuples.Single().Key);
            // "pric" matches Date only through its description "Pricing date" and is not exact.
            // "CURRENCY" equals the id apart from case and is flagged as an exact match, even
            // though Currency already has a value.
            Assert.Equal(isExactMatch, tuples.Single().IsExactMatch);
        }

        [Fact]
        public void FlavorCustomFilterAndVisibilityTestsHideOptions()
        {
            var bulkOnly = Optional("Rows");
            // Rows is visible only for the Bulk flavor, yet with no flavor given it is still
            // offered.
            bulkOnly.FunctionFlavorVisibility = new[] { FunctionFlavorEnum.Bulk };
            var withCurrency = Optional("Fx");
            withCurrency.VisibilityTests = new List<IParameterAcceptanceTest> { Accept("HideOnBlankCurrency") };
            withCurrency.VisibilityTests[0].TargetParameterId = "Currency";
            // Fx is hidden when the entered Currency value fails the HasValue constraint.
            withCurrency.VisibilityTests[0].TargetParameterValueConstraints = new List<IParameterValueConstraintAbstract> { new ParameterValueConstraintByHasValue<string>() };
            var fmd = Price(bulkOnly, withCurrency);

            // A visibility test whose target has not been entered does not apply.
            Assert.Equal(new[] { "Currency", "Date", "Fx", "Rows" }, Options(fmd, Values(fmd)));
            // The Reference flavor hides the Bulk-only Rows.
            Assert.Equal(new[] { "Currency", "Date", "Fx" }, Options(fmd, Values(fmd), FunctionFlavorEnum.Reference));
            // Under Bulk, Rows returns, the filled Currency is no longer offered, and its value
            // passes HasValue, so Fx stays visible.
            Assert.Equal(new[] { "Date", "Fx", "Rows" }, Options(fmd, Values(fmd, ("Currency", "USD")), FunctionFlavorEnum.Bulk));
            // Currency entered blank fails HasValue, which hides Fx, and Currency itself is not
            // offered because it has been entered.
            Assert.Equal(new[] { "Date", "Rows" }, Options(fmd, Values(fmd, ("Currency", "")), FunctionFlavorEnum.Bulk));
            // The custom filter removes Currency. Fx is still listed before Rows even though Rows
            // was added first, so the options come back ordered by id.
            Assert.Equal(new[] { "Date", "Fx", "Rows" }, Options(fmd, Values(fmd), null, new NoCurrencyFilter()));
        }

        [Fact]
        public void AbsentParametersAreThoseNotNamedExactly()
        {
            var fmd = BuilderMetadata(Function("F", Mandatory("Security"), Mandatory("Field"), Optional("Currency"), Optional("Date"))).Get("F");

            // Absence is judged by exact id: null and "Bogus" match nothing, so only Field is
            // missing.
            Assert.Equal(new[] { "Field" }, fmd.GetAbsentMandatoryParameters(new[] { "Security", null, "Bogus" }).Select(p => p.Id));
            // The lower-case "currency" does not count as Currency, so Currency is reported
            // absent.
            Assert.Equal(new[] { "Currency" }, fmd.GetAbsentOptionalParameters(new[] { "Date", "currency" }).Select(p => p.Id));
        }

        [Fact]
        public void SaveNeedsANonBlankValueForEachMandatoryUnlessItMayBeEmpty()
        {
            var field = Mandatory("Field");
            var fmd = BuilderMetadata(Function("F", Mandatory("Security"), field, Optional("Currency"))).Get("F");

            // With no data at all, saving is disabled.
            Assert.False(fmd.GetIsSaveEnabled(null));
            Assert.True(fmd.GetIsSaveEnabled(Values(fmd, ("Security", "IBM"), ("Field", "LAST"))));
            // A whitespace-only mandatory value counts as missing.
            Assert.False(fmd.GetIsSaveEnabled(Values(fmd, ("Security", "IBM"), ("Field", " "))));
            // The flag is changed on the same object the function holds, so the next call sees it
            // without rebuilding the metadata.
            field.MayHaveEmptyValue = true;
            Assert.True(fmd.GetIsSaveEnabled(Values(fmd, ("Security", "IBM"), ("Field", " "))));
        }
    }
}
