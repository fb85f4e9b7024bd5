/*
 * Checks how a parameter gathers the values it offers the user in its three forms: synchronous,
 * Begin/End and Task. The values come either from its acceptance tests or from named services in
 * the container. Each test builds its own container, which the constructor places in
 * DiContainerProvider. The Currency helper builds a one-parameter function, and Keys reads back
 * the offered keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NLog;
using NLog.Config;
using NLog.Targets;
using Talrotro.FunctionBuilder.Common.Enumerations;
using Talrotro.FunctionBuilder.Common.Logging;
using Talrotro.FunctionBuilder.Common.Tuples;
using Talrotro.FunctionBuilder.Metadata.Data;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Di;
using Talrotro.FunctionBuilder.Metadata.Elements;
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Interfaces;
using Unity;
using Xunit;
using static Talrotro.FunctionBuilder.Metadata.Tests.Build;

namespace Talrotro.FunctionBuilder.Metadata.Tests
{
    /// <summary>
    /// The tests change the static container and NLog configuration, so they run in the shared
    /// collection and never in parallel with one another.
    /// </summary>
    [Collection(StaticStateCollection.Name)]
    public class DisplayValuesTests
    {
        /// <summary>
        /// A host's set provider: the codes it offers are the service parameters' values.
        /// </summary>
        private class CodesService : IStandardSetProviderAsyncService, ISetProviderTaskService<string>, ISetProviderService<string>
        {
            public IAsyncResult BeginGetValuesOfSet(IFunctionData functionData, Dictionary<string, string> serviceParameters)
            {
                // Task implements IAsyncResult, so the completed task is returned as the async
                // result, and EndGetValuesOfSet casts it back to read Result.
                return Task.FromResult(serviceParameters.Values.Select(v => new KeyDescriptionTuple { Key = v }));
            }

            public IEnumerable<KeyDescriptionTuple> EndGetValuesOfSet(IAsyncResult result)
            {
                return ((Task<IEnumerable<KeyDescriptionTuple>>)result).Result;
            }

            Task<IEnumerable<KeyDescriptionTuple>> ISetProviderTaskService<string>.GetValuesOfSet(IFunctionData functionData)
            {
                return Task.FromResult(new[] { new KeyDescriptionTuple { Key = "JPY" } }.AsEnumerable());
            }

            IEnumerable<IParameterValueMember<string>> ISetProviderService<string>.GetValuesOfSet(IFunctionData functionData)
            {
                return Members("CHF");
            }
        }

        /// <summary>
        /// xUnit creates a new instance of the class for each test, so each test gets an empty
        /// container.
        /// </summary>
        private readonly IUnityContainer _container = new UnityContainer();

        public DisplayValuesTests()
        {
            // DiContainerProviderTests expects Container to be null right after IsTestMode is set
            // to true; that is what lets each test assign its own container.
            DiContainerProvider.IsTestMode = true;
            _container.RegisterType<IFbLogger, FbLogger>();
            DiContainerProvider.Container = _container;
        }

        private static (ParameterMetadata Parameter, IFunctionData Data) Currency(params IParameterAcceptanceTest[] tests)
        {
            var currency = Optional("Currency", tests);
            var fmd = BuilderMetadata(Function("F", currency)).Get("F");
            // The data is bound to the function as looked up in the metadata and set for Excel;
            // member app exclusions are checked against that host.
            return (currency, new FunctionData { FunctionMetadata = fmd, HostingApp = HostingAppEnum.WindowsExcel });
        }

        private static IEnumerable<string> Keys(IParameterMetadata parameter, IFunctionData data)
        {
            var tuples = new List<KeyDescriptionTuple>();
            // Keys fills the list through the synchronous overload; the other two forms are called
            // directly in the tests.
            parameter.GetDisplayValues(tuples, data);
            return tuples.Select(t => t.Key);
        }

        [Fact]
        public void InSetTestOffersItsMembersInEachForm()
        {
            var (currency, data) = Currency(Accept("Known", InSet("USD", "EUR")));

            Assert.Equal(new[] { "USD", "EUR" }, Keys(currency, data));
            // The same two members must come back through the Begin/End form and the Task form as
            // well.
            Assert.Equal(new[] { "USD", "EUR" }, currency.EndGetDisplayValues(currency.BeginGetDisplayValues(data)).Select(t => t.Key));
            Assert.Equal(new[] { "USD", "EUR" }, currency.GetDisplayValues(data).Result.Select(t => t.Key));
        }

        [Fact]
        public void FlavoredTestsOfferValuesOnlyForTheirFlavorWhenTheFunctionSupportsFlavors()
        {
            var reference = Accept("Reference", InSet("USD"));
            reference.FunctionFlavors = new[] { FunctionFlavorEnum.Reference };
            var (currency, data) = Currency(reference, Accept("Any", InSet("EUR")));
            data.FunctionFlavor = FunctionFlavorEnum.Bulk;

            // While the function does not support flavors, the Reference-only test still offers
            // USD, even though the data's flavor is Bulk.
            Assert.Equal(new[] { "USD", "EUR" }, Keys(currency, data));
            data.FunctionMetadata.IsSupportsFunctionFlavor = true;
            // Once flavors are supported, only tests with no flavor restriction or with a
            // restriction that includes Bulk contribute, so USD drops out.
            Assert.Equal(new[] { "EUR" }, Keys(currency, data));
        }

        [Fact]
        public void DefaultEntryIsDroppedWhenTheCellHoldsAValueAndExcludedAppsHideMembers()
        {
            var set = InSet("USD", "EUR");
            ((ParameterValueMember<string>)set.Values[0]).IsDefaultValue = true;
            var anything = new ParameterValueConstraintByAnthing<string>
            {
                Values = new List<ParameterValueMember<string>> { new ParameterValueMember<string>("WordOnly") { AppExclusions = new[] { HostingAppEnum.WindowsExcel } }, new ParameterValueMember<string>("ANY") }
            };
            var (currency, data) = Currency(Accept("Known", set, anything));

            // WordOnly excludes Excel, the host set in the data, so it is hidden; ANY remains.
            Assert.Equal(new[] { "USD", "EUR", "ANY" }, Keys(currency, data));
            data.CurrentParameterValue = "GBP";
            // With "GBP" as the current value, the default entry USD is dropped and the other
            // values stay in order.
            Assert.Equal(new[] { "EUR", "ANY" }, Keys(currency, data));
            var (free, freeData) = Currency(Accept("Free", new ParameterValueConstraintByAnthing<string>()));
            // An anything constraint with no members offers nothing.
            Assert.Empty(Keys(free, freeData));
        }

        [Fact]
        public void NamedServicesFromTheContainerSupplyTheValues()
        {
            var service = new CodesService();
            // All three registrations use the name "Codes", which is the name the parameter and
            // the constraint refer to.
            _container.RegisterInstance<IStandardSetProviderAsyncService>("Codes", service);
            _container.RegisterInstance<ISetProviderTaskService<string>>("Codes", service);
            _container.RegisterInstance<ISetProviderService<string>>("Codes", service);
            var (currency, data) = Currency(Accept("Known", new ParameterValueConstraintByInSet<string> { ServiceProviderName = "Codes" }));
            currency.AsyncValuesServiceProviderName = "Codes";
            // The expected keys are EU and GBP: spaces around the names and values are ignored,
            // and "bad", which has no '=', is skipped.
            currency.AsyncValuesServiceParameters = "region = EU, bad, base=GBP";

            // The Begin/End form uses the async service, the Task form uses the task service and
            // Keys uses the synchronous service.
            Assert.Equal(new[] { "EU", "GBP" }, currency.EndGetDisplayValues(currency.BeginGetDisplayValues(data)).Select(t => t.Key));
            Assert.Equal(new[] { "JPY" }, currency.GetDisplayValues(data).Result.Select(t => t.Key));
            Assert.Equal(new[] { "CHF" }, Keys(currency, data));
        }

        [Fact]
        public void UnresolvedServiceFallsBackToTheTestsAndIsLogged()
        {
            var log = new MemoryTarget { Layout = "${message}" };
            var configuration = new LoggingConfiguration();
            configuration.AddRuleForAllLevels(log);
            LogManager.Configuration = configuration;
            var (currency, data) = Currency(Accept("Known", InSet("USD")));
            currency.AsyncValuesServiceProviderName = "Nowhere";

            // No service is registered under "Nowhere", so the values come from the acceptance
            // test and USD is still offered.
            Assert.Equal(new[] { "USD" }, currency.EndGetDisplayValues(currency.BeginGetDisplayValues(data)).Select(t => t.Key));
            Assert.Equal(new[] { "USD" }, currency.GetDisplayValues(data).Result.Select(t => t.Key));
            // The Begin/End call and the Task call each fail to resolve the service, which gives
            // two log entries.
            Assert.Equal(2, log.Logs.Count(l => l == "Error in TryGetServiceProvider"));
            // Logging is reset so that the memory target does not collect messages from later
            // tests.
            LogManager.Configuration = null;
        }
    }
}
