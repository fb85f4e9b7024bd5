/*
 * Tests how FunctionData holds entered values keyed by parameter metadata, and how
 * ParameterValueData renders a value as text according to the parameter's declared data type. It
 * also tests how errors recorded at function, parameter and value level are gathered into one
 * list. Every test works on a small metadata set made with the shared Build helpers rather than
 * loaded from a file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Talrotro.FunctionBuilder.Common.Enumerations;
using Talrotro.FunctionBuilder.Metadata.Data;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Elements;
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Enumerations;
using Xunit;
using static Talrotro.FunctionBuilder.Metadata.Tests.Build;

namespace Talrotro.FunctionBuilder.Metadata.Tests
{
    public class FunctionDataTests
    {
        /// <summary>
        /// Builds a PRICE function whose two mandatory parameters carry the Security and Field
        /// semantics, so GetSecurities and GetFields have something to find.
        /// </summary>
        private static IFunctionMetadata Price()
        {
            var security = Mandatory("Security");
            security.ParameterSemantics = ParameterSemanticsEnum.Security;
            var field = Mandatory("Field");
            field.ParameterSemantics = ParameterSemanticsEnum.Field;
            return BuilderMetadata(Function("PRICE", security, field)).Get("PRICE");
        }

        [Fact]
        public void ValuesAreKeyedByMetadataAndAnUnknownIdThrowsBeforeAnythingIsReplaced()
        {
            var fmd = Price();
            // The starting value is keyed by the parameter metadata object itself, not by its id
            // string.
            var data = FunctionData.NewFrom(fmd, new Dictionary<IParameterMetadata, IEnumerable<object>> { { fmd.Parameters[0], new object[] { "IBM" } } });
            var unknown = new Dictionary<string, IEnumerable<object>> { { "Field", new object[] { "LAST" } }, { "Bogus", new object[] { "x" } } };

            // The string-keyed map holds a valid Field entry and an unknown Bogus id. The throw
            // leaves the existing Security value untouched, and the Field value is not applied
            // either, as the next three assertions show.
            Assert.Throws<InvalidOperationException>(() => data.InitializeFrom(fmd, unknown));
            Assert.Equal("IBM", data.Parameters[fmd.Parameters[0]].Values.Single().StringValue);
            Assert.Equal(new[] { "IBM" }, data.GetSecurities());
            Assert.Empty(data.GetFields());
            // By contrast, the Values helper given a lower-case "field" id does set the Field
            // value.
            Assert.Equal(new[] { "LAST" }, Values(fmd, ("field", "LAST")).GetFields());
        }

        /// <summary>
        /// Each row pairs a data type and raw value with the expected StringValue text. Integers
        /// and strings pass through, and decimals print with a dot. A Date given as a string is
        /// kept as typed, while a DateTime becomes month/day/year, with the time appended for
        /// Datetime.
        /// </summary>
        public static TheoryData<BbParameterDataTypeEnum, object, string> StringValues => new TheoryData<BbParameterDataTypeEnum, object, string>
        {
            { BbParameterDataTypeEnum.Integer, 5, "5" },
            { BbParameterDataTypeEnum.String, "abc", "abc" },
            { BbParameterDataTypeEnum.DecimalNumber, 7, "7" },
            { BbParameterDataTypeEnum.DecimalNumber, 2.5m, "2.5" },
            { BbParameterDataTypeEnum.Number, 1.5m, "1.5" },
            { BbParameterDataTypeEnum.Date, "2015-07-03", "2015-07-03" },
            { BbParameterDataTypeEnum.Date, new DateTime(2015, 7, 3), "07/03/2015" },
            { BbParameterDataTypeEnum.Datetime, new DateTime(2015, 7, 3, 14, 5, 18), "07/03/2015 14:05:18" },
            { BbParameterDataTypeEnum.Alphanumeric, "A1", "A1" },
        };

        [Theory]
        [MemberData(nameof(StringValues))]
        public void StringValueFollowsTheDataType(BbParameterDataTypeEnum dataType, object value, string expected)
        {
            // Sets the invariant culture so the decimal separator and date layout match the
            // expected strings.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

            Assert.Equal(expected, ParameterValueData.NewFrom(new ParameterMetadata { BbParameterDataType = dataType }, value).StringValue);
        }

        [Fact]
        public void UnknownDataTypeOrNullValueThrows()
        {
            // A ParameterMetadata with no data type set makes NewFrom throw
            // ArgumentOutOfRangeException, while a null value for a String parameter throws
            // ArgumentNullException.
            Assert.Throws<ArgumentOutOfRangeException>(() => ParameterValueData.NewFrom(new ParameterMetadata(), "x"));
            Assert.Throws<ArgumentNullException>(() => ParameterValueData.NewFrom(new ParameterMetadata { BbParameterDataType = BbParameterDataTypeEnum.String }, (object)null));
        }

        [Fact]
        public void AllErrorsListTheFunctionsThenEachParametersThenItsValues()
        {
            var data = Values(Price(), ("Security", "IBM"));
            var parameterData = data.Parameters.Values.Single();
            var valueError = new MetadataError { TestName = "value" };
            // The only error so far sits on a value nested inside a parameter, so HasError must
            // look down to value level.
            parameterData.Values[0].Errors.Add(valueError);

            Assert.True(data.HasError);
            var parameterError = new MetadataError { TestName = "parameter" };
            var functionError = new MetadataError { TestName = "function" };
            parameterData.Errors.Add(parameterError);
            data.Errors.Add(functionError);
            // GetAllErrors lists function errors first, then each parameter's own errors, then its
            // values' errors. The order in which they were added does not matter: the value error
            // was added first yet comes last.
            Assert.Equal(new[] { functionError, parameterError, valueError }, data.GetAllErrors());
        }
    }
}
