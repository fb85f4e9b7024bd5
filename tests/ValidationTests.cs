/*
 * Tests the errors reported for entered function data. It covers unknown functions and parameters,
 * missing mandatory values, too many values, and failing acceptance and rejection tests, including
 * tests that look at another parameter's value. Errors returns what was found, while
 * GetFunctionErrors records the errors on the data and its parameters. The last theory runs each
 * constraint kind through a parameter with a single test to show one accepted and one rejected
 * value.
 */
using System.Collections.Generic;
using System.Linq;
using Talrotro.FunctionBuilder.Common.Enumerations;
using Talrotro.FunctionBuilder.Metadata.Data;
using Talrotro.FunctionBuilder.Metadata.Elements;
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;
using Xunit;
using static Talrotro.FunctionBuilder.Metadata.Tests.Build;

namespace Talrotro.FunctionBuilder.Metadata.Tests
{
    public class ValidationTests
    {
        [Fact]
        public void StringSetAcceptsAnIntegerValueByItsText()
        {
            var count = Optional("Count", Accept("Allowed", InSet("1", "5")));
            count.BbParameterDataType = BbParameterDataTypeEnum.Integer;
            var metadata = BuilderMetadata(Function("F", count));
            var fmd = metadata.Get("F");

            // The integer 5 matches the string member "5", so a string set can check an Integer
            // parameter. 3 is not in the set and fails acceptance.
            Assert.Empty(metadata.Errors("F", FunctionData.NewFrom(fmd, fmd.Parameters[0], 5)));
            Assert.Equal(MetadataError.ErrorReasonEnum.AcceptFail, metadata.Errors("F", FunctionData.NewFrom(fmd, fmd.Parameters[0], 3)).Single().ErrorReason);
        }

        [Fact]
        public void UnknownParameterIsReportedByItsId()
        {
            var metadata = BuilderMetadata(Function("F", Optional("Known")));
            var data = new FunctionData();
            // The entry is keyed by a metadata object the function does not own, so its id is
            // reported in the message as unknown.
            data.Parameters.Add(new ParameterMetadata { Id = "Bogus" }, new ParameterData());

            var error = metadata.Errors("F", data).Single();

            Assert.Equal(MetadataError.ErrorReasonEnum.UnknownParameterName, error.ErrorReason);
            Assert.Equal("Unknown parameter name: Bogus", error.TestName);
        }

        [Fact]
        public void UnknownFunctionIsAnErrorOnTheData()
        {
            var data = new FunctionData();

            // The unknown function name ends up as the single error on the data's own Errors list.
            BuilderMetadata(Function("F")).GetFunctionErrors("G", data);

            Assert.Equal(MetadataError.ErrorReasonEnum.InvalidFunctionName, data.Errors.Single().ErrorReason);
        }

        [Fact]
        public void MissingMandatoryIsSummedUpOnTheFunctionAndMarkedOnAParameterThatIsPresent()
        {
            var metadata = BuilderMetadata(Function("F", Mandatory("A"), Mandatory("B"), Optional("C")));
            var fmd = metadata.Get("F");
            // A is entered as whitespace only and B not at all. Both are listed on the function,
            // but only A, which has parameter data, gets its own error as well.
            var data = Values(fmd, ("A", " "));

            metadata.GetFunctionErrors("F", data);

            // The function error joins the missing ids into one message, each on a new line after
            // "* ".
            Assert.Equal("You must provide a value for the following parameters:\n* A\n* B", data.Errors.Single().TestName);
            Assert.Equal("The A parameter must have a value.", data.Parameters[fmd.Parameters[0]].Errors.Single().TestName);
        }

        [Fact]
        public void OmittableMandatoryIsRequiredOnlyOnceAnOptionalIsGiven()
        {
            var start = Mandatory("Start");
            // This mandatory parameter may be left out of the call, so it is required only once
            // some optional parameter has a value.
            start.MayBeOmittedFromBbFunctionCall = true;
            var metadata = BuilderMetadata(Function("F", start, Optional("Opt")));

            // Empty data yields no errors.
            Assert.Empty(metadata.Errors("F", new FunctionData()));
            var error = metadata.Errors("F", Values(metadata.Get("F"), ("Opt", "x"))).Single();
            // With a single missing parameter, the message uses the singular "parameter".
            Assert.Equal("You must provide a value for the following parameter:\n* Start", error.TestName);
        }

        [Fact]
        public void MoreValuesThanAllowedIsTooManyValuesAndZeroIsUnbounded()
        {
            // The empty set would fail any value, yet the only error reported is TooManyValues, so
            // the acceptance test is not run for this parameter once it has too many values.
            var parameter = Optional("P", Accept("Never", InSet()));
            var metadata = BuilderMetadata(Function("F", parameter));
            var values = new Dictionary<string, IEnumerable<object>> { { "P", new object[] { "a", "b" } } };

            Assert.Equal(MetadataError.ErrorReasonEnum.TooManyValues, metadata.Errors("F", FunctionData.NewFrom(metadata.Get("F"), values)).Single().ErrorReason);
            // MaxValueCount 0 lifts the limit. The test list is cleared too, on the same object
            // the function holds, so the two values pass with no rebuild.
            parameter.MaxValueCount = 0;
            parameter.AcceptanceTests.Clear();
            Assert.Empty(metadata.Errors("F", FunctionData.NewFrom(metadata.Get("F"), values)));
        }

        [Theory]
        [InlineData("A", null)]
        [InlineData("B", MetadataError.ErrorReasonEnum.RejectFail)]
        [InlineData("C", MetadataError.ErrorReasonEnum.AcceptFail)]
        public void RejectionTestsRunOnlyWhenAcceptancePassed(string value, MetadataError.ErrorReasonEnum? expected)
        {
            var parameter = Optional("P", Accept("Known", InSet("A", "B")));
            // A passes acceptance and is not in the rejection set. B passes acceptance but is
            // rejected. C fails acceptance and is not also reported as rejected, because rejection
            // runs only after acceptance passes.
            parameter.RejectionTests = new List<IParameterRejectionTest> { Reject("Withdrawn", InSet("B", "C")) };
            var metadata = BuilderMetadata(Function("F", parameter));

            var errors = metadata.Errors("F", Values(metadata.Get("F"), ("P", value)));

            Assert.Equal(expected, errors.Select(e => (MetadataError.ErrorReasonEnum?)e.ErrorReason).SingleOrDefault());
        }

        [Fact]
        public void TargetParameterTestChecksTheOtherParametersValue()
        {
            var currency = Optional("Currency", Accept("NeedsDate"));
            // Currency's acceptance test looks at Date instead and passes only when Date has a
            // value.
            currency.AcceptanceTests[0].TargetParameterId = "Date";
            currency.AcceptanceTests[0].TargetParameterValueConstraints = new List<IParameterValueConstraintAbstract> { new ParameterValueConstraintByHasValue<string>() };
            var metadata = BuilderMetadata(Function("F", currency, Optional("Date")));
            var fmd = metadata.Get("F");

            // With no Date entered, NeedsDate fails and is identified by its test id.
            Assert.Equal("NeedsDate", metadata.Errors("F", Values(fmd, ("Currency", "USD"))).Single().TestId);
            Assert.Empty(metadata.Errors("F", Values(fmd, ("Currency", "USD"), ("Date", "2026-01-02"))));
            // A rejection test whose target is absent from the function's data does not reject.
            currency.RejectionTests = new List<IParameterRejectionTest> { Reject("NoRate") };
            // Rate is not a parameter of F at all, and NoValue would match an empty value, yet
            // nothing is rejected.
            currency.RejectionTests[0].TargetParameterId = "Rate";
            currency.RejectionTests[0].TargetParameterValueConstraints = new List<IParameterValueConstraintAbstract> { new ParameterValueConstraintByNoValue<string>() };
            Assert.Empty(metadata.Errors("F", Values(fmd, ("Currency", "USD"), ("Date", "2026-01-02"))));
        }

        [Fact]
        public void OptionalParameterNamesTargetLooksAtTheGivenOptionalsOfItsSet()
        {
            var security = Mandatory("Security", Accept("NeedsMoney"));
            // The special target "{OptionalParameterNames}" makes the constraint check the ids of
            // the optional parameters entered that belong to the set named by
            // TargetParameterSetId.
            security.AcceptanceTests[0].TargetParameterId = "{OptionalParameterNames}";
            security.AcceptanceTests[0].TargetParameterSetId = "Money";
            security.AcceptanceTests[0].TargetParameterValueConstraints = new List<IParameterValueConstraintAbstract> { InSet("Currency", "Date") };
            var currency = Optional("Currency");
            // Only Currency belongs to the Money set, and Date does not.
            currency.ParameterSetIds = new List<string> { "Money" };
            var metadata = BuilderMetadata(Function("F", security, currency, Optional("Date")));
            var fmd = metadata.Get("F");

            // Currency is an entered optional of the Money set and is in the allowed ids, so
            // Security passes.
            Assert.Empty(metadata.Errors("F", Values(fmd, ("Security", "IBM"), ("Currency", "USD"))));
            // With only Date entered, no Money optional is present and the test fails, even though
            // "Date" is in the constraint's set.
            Assert.Equal("NeedsMoney", metadata.Errors("F", Values(fmd, ("Security", "IBM"), ("Date", "2026-01-02"))).Single().TestId);
        }

        /// <summary>
        /// Each row holds a constraint, a value it accepts and a value it rejects, and null means
        /// no rejected value is checked. InSet takes "b" for "B" and ExSet refuses "a" for "A", so
        /// set checks ignore case. The ranges include both ends: InRange accepts 5, and ExRange
        /// refuses 1. The subset check splits on "|", so "a|B" passes and "a|c" fails.
        /// </summary>
        public static TheoryData<IParameterValueConstraintAbstract, object, object> ConstraintKinds => new TheoryData<IParameterValueConstraintAbstract, object, object>
        {
            { InSet("A", "B"), "b", "C" },
            { new ParameterValueConstraintByExSet<string> { Values = Members("A") }, "C", "a" },
            { new ParameterValueConstraintByInRange<int> { MinValue = 1, MaxValue = 5 }, 5, 6 },
            { new ParameterValueConstraintByExRange<int> { MinValue = 1, MaxValue = 5 }, 6, 1 },
            { new ParameterValueConstraintByInRegex<string> { RegexString = "^[0-9]+$" }, "12", "1a" },
            { new ParameterValueConstraintByExRegex<string> { RegexString = "^[0-9]+$" }, "1a", "12" },
            { new ParameterValueConstraintByHasValue<string>(), "x", "" },
            { new ParameterValueConstraintByNoValue<string>(), "", "x" },
            { new ParameterValueConstraintByMultiple<int> { Multiple = 5 }, 10, 12 },
            { new ParameterValueConstraintBySubsetInSet<string> { Values = Members("a", "b") }, "a|B", "a|c" },
            { new ParameterValueConstraintByAnthing<string>(), "anything", null },
        };

        [Theory]
        [MemberData(nameof(ConstraintKinds))]
        public void EachConstraintKindAcceptsAndRejectsThroughATest(IParameterValueConstraintAbstract constraint, object accepted, object rejected)
        {
            Assert.True(Accepts(constraint, accepted));
            // A null rejected value skips the second check, as for the constraint that allows
            // anything.
            if (rejected != null)
            {
                Assert.False(Accepts(constraint, rejected));
            }
        }

        private static bool Accepts(IParameterValueConstraintAbstract constraint, object value)
        {
            var parameter = Optional("P", Accept("T", constraint));
            // Integer values get the Integer type so that range and multiple constraints compare
            // numbers; all other values are checked as String.
            parameter.BbParameterDataType = value is int ? BbParameterDataTypeEnum.Integer : BbParameterDataTypeEnum.String;
            var metadata = BuilderMetadata(Function("F", parameter));

            // The value counts as accepted when the single test T leaves no errors for it.
            return !metadata.Errors("F", Values(metadata.Get("F"), ("P", value))).Any();
        }
    }
}
