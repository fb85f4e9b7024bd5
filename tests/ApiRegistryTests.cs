/*
 * Checks how the host's enabled API registry ids govern function overloads and acceptance
 * constraints.
 */
using System.Collections.Generic;
using System.Linq;
using Talrotro.FunctionBuilder.Common.ApiSettings;
using Talrotro.FunctionBuilder.Metadata.Di;
using Talrotro.FunctionBuilder.Metadata.Elements;
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;
using Xunit;
using static Talrotro.FunctionBuilder.Metadata.Tests.Build;

namespace Talrotro.FunctionBuilder.Metadata.Tests
{
    /// <summary>
    /// Shares a collection with the other tests that change static settings; xUnit runs such tests
    /// one after another rather than in parallel.
    /// </summary>
    [Collection(StaticStateCollection.Name)]
    public class ApiRegistryTests
    {
        public ApiRegistryTests()
        {
            DiContainerProvider.IsTestMode = true;
            // Each test starts with no ids enabled, because EnabledIds is static and outlives any
            // one test.
            ApiRegistrySettings.EnabledIds.Clear();
        }

        [Fact]
        public void OverloadsWithADisabledRegistryIdAreLeftOut()
        {
            // "on" is enabled in lower case; because matching ignores case, it also enables
            // PRICE.A's "ON".
            ApiRegistrySettings.EnabledIds.Add("on");
            var function = Function("PRICE");
            function.Overloads = new List<IFunctionOverloadMetadata>
            {
                new FunctionOverloadMetadata { Id = "PRICE.A", ApiRegistryId = "ON" },
                new FunctionOverloadMetadata { Id = "PRICE.B", ApiRegistryId = "off" },
                new FunctionOverloadMetadata { Id = "PRICE.C" },
            };
            var metadata = BuilderMetadata(function, Function("OTHER"));

            var set = metadata.GetOverloadSet(metadata.Get("PRICE.C")).Select(f => f.Id).ToList();

            Assert.Equal("PRICE", set[0]);
            // PRICE.C has no registry id, so it is always enabled; PRICE.B's "off" was never
            // enabled, so PRICE.B is left out and Get finds nothing for it (next line).
            Assert.Equal(new[] { "PRICE.A", "PRICE.C" }, set.Skip(1).OrderBy(id => id));
            Assert.Null(metadata.Get("PRICE.B"));
        }

        [Fact]
        public void RegistryKeyConstraintPassesOnlyWhenTheKeyIsEnabled()
        {
            var metadata = BuilderMetadata(Function("F", Optional("P", Accept("Licensed", new ParameterValueConstraintByHasApiRegistryKey<string> { ApiRegistryKey = "Key" }))));
            var data = Values(metadata.Get("F"), ("P", "x"));

            // Until "Key" is enabled, the only error expected is the acceptance test's AcceptFail.
            Assert.Equal(MetadataError.ErrorReasonEnum.AcceptFail, metadata.Errors("F", data).Single().ErrorReason);
            ApiRegistrySettings.EnabledIds.Add("key");
            // Enabling "key" in lower case satisfies the constraint's "Key", and the fresh values
            // then pass.
            Assert.Empty(metadata.Errors("F", Values(metadata.Get("F"), ("P", "x"))));
        }
    }
}
