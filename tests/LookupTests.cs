/*
 * Tests how FunctionBuilderMetadata finds functions and parameters and how a parameter inherits
 * from a prototype parameter. Lookups ignore case, and alternative names match only when
 * matchAlternativeNames is passed. IsExtended stays false after a lookup with a blank id. The
 * prototype list is assigned after the metadata is built, yet Get still applies it to both the
 * function and its overload.
 */
using System.Collections.Generic;
using System.Linq;
using Talrotro.FunctionBuilder.Common.Enumerations;
using Talrotro.FunctionBuilder.Metadata.Elements;
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;
using Xunit;
using static Talrotro.FunctionBuilder.Metadata.Tests.Build;

namespace Talrotro.FunctionBuilder.Metadata.Tests
{
    public class LookupTests
    {
        [Fact]
        public void FunctionsAndParametersAreFoundIgnoringCaseAndByAlternativeNameOnlyWhenAsked()
        {
            var security = Mandatory("Security");
            security.AlternativeNames = new[] { "Ticker" };
            var function = Function("PRICE", security);
            function.AlternativeNames = new[] { "PX" };
            var metadata = BuilderMetadata(function);
            IFunctionMetadata fmd;
            IParameterMetadata pmd;

            // Without the flag, "px" is not found even though it is PRICE's alternative name.
            Assert.False(metadata.TryGetFunctionMetadata("px", out fmd));
            Assert.True(metadata.TryGetFunctionMetadata("px", out fmd, matchAlternativeNames: true));
            Assert.True(metadata.TryGetMetadata("price", "SECURITY", out fmd, out pmd));
            // The parameter's alternative name "ticker" is likewise ignored without the flag. The
            // failed call still sets fmd to PRICE, as the next assertion checks.
            Assert.False(metadata.TryGetMetadata("price", "ticker", out fmd, out pmd));
            Assert.Same(function, fmd);
            // With the flag, both alternative names resolve, and the parameter returned is the
            // same object that was built.
            Assert.True(metadata.TryGetMetadata("px", "ticker", out fmd, out pmd, matchAlternativeNames: true));
            Assert.Same(security, pmd);
        }

        [Fact]
        public void BlankIdIsNotFoundAndDoesNotExpand()
        {
            var metadata = BuilderMetadata(Function("F"));

            // An empty id returns false and leaves IsExtended false, so a blank lookup does not
            // expand the metadata.
            Assert.False(metadata.TryGetFunctionMetadata("", out _));
            Assert.False(metadata.IsExtended);
        }

        [Fact]
        public void PrototypeFillsOnlyBlankFieldsAndAddsItsTestsOnceBeforeOverloadsAreMade()
        {
            // The prototype carries a display name, a description, the Integer type and two
            // acceptance tests, Own and Extra.
            var prototype = Optional("Proto", Accept("Own"), Accept("Extra"));
            prototype.DisplayName = "Proto name";
            prototype.ShortDescription = "Proto description";
            prototype.BbParameterDataType = BbParameterDataTypeEnum.Integer;
            var parameter = Optional("Size", Accept("own"), Accept("Own"));
            parameter.DisplayName = "Size name";
            // Unknown counts as blank here, so the prototype's Integer type is taken.
            parameter.BbParameterDataType = BbParameterDataTypeEnum.Unknown;
            parameter.PrototypeParameterId = "Proto";
            var function = Function("F", parameter);
            function.Overloads = new List<IFunctionOverloadMetadata> { new FunctionOverloadMetadata { Id = "F.O" } };
            var metadata = BuilderMetadata(function);
            // Prototypes are set on the already-built metadata before the first Get.
            metadata.PrototypeParameters = new List<ParameterMetadata> { prototype };

            foreach (var id in new[] { "F", "F.O" })
            {
                var expanded = metadata.Get(id).Parameters.Single();
                // The parameter's own display name is kept over the prototype's, while its blank
                // description is filled from the prototype.
                Assert.Equal("Size name", expanded.DisplayName);
                Assert.Equal("Proto description", expanded.ShortDescription);
                Assert.Equal(BbParameterDataTypeEnum.Integer, expanded.BbParameterDataType);
                // The parameter's own tests come first. The prototype's "Own" is not added again
                // because that id already exists, and "Extra" appears just once on both F and the
                // overload F.O.
                Assert.Equal(new[] { "own", "Own", "Extra" }, expanded.AcceptanceTests.Select(t => t.Id));
            }
        }
    }
}
