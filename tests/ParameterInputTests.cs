/*
 * Tests how typed text such as "Currency=USD" is split into a parameter id and value and matched
 * to a function's parameter. It also tests how an overload value in braces ties one parameter to
 * another. SplitUserParameterInput and SplitUserParameterInputNew both split at the first equals
 * sign only. The new split also rejects ids with inner whitespace and keeps text that starts with
 * an equals sign whole as the id.
 */
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Parsers;
using Xunit;
using static Talrotro.FunctionBuilder.Metadata.Tests.Build;

namespace Talrotro.FunctionBuilder.Metadata.Tests
{
    public class ParameterInputTests
    {
        [Theory]
        [InlineData("ccy", true, null)]
        [InlineData("Currency=", true, "")]
        [InlineData(" currency = USD ", true, "USD")]
        [InlineData("Colour=red", false, null)]
        public void TypedParameterIsFoundByIdOrAlternativeNameWithItsValue(string typed, bool found, string value)
        {
            var currency = Optional("Currency");
            currency.AlternativeNames = new[] { "Ccy" };
            var fmd = BuilderMetadata(Function("F", currency)).Get("F");
            IParameterMetadata parameter;
            string parameterValue;

            // "ccy" has no equals sign, so it finds the parameter by alternative name, ignoring
            // case, with a null value. "Currency=" yields an empty value, spaces around both parts
            // are trimmed, and the unknown "Colour" finds nothing.
            Assert.Equal(found, fmd.TryParseUserParameterInput(typed, out parameter, out parameterValue));
            Assert.Equal(found ? currency : null, parameter);
            Assert.Equal(value, parameterValue);
        }

        [Theory]
        [InlineData(" a = b=c ", true, "a", "b=c")]
        [InlineData("a", false, "a", null)]
        public void SplitTakesTheFirstEqualsSignOnly(string typed, bool hasDelimiter, string id, string value)
        {
            bool delimiter;
            string parameterId, parameterValue;

            // Only the first "=" splits, so "b=c" stays whole as the value, and the delimiter flag
            // reports whether any "=" was seen.
            Assert.True(ParameterTextParser.SplitUserParameterInput(typed, out delimiter, out parameterId, out parameterValue));
            Assert.Equal((hasDelimiter, id, value), (delimiter, parameterId, parameterValue));
            // Whitespace-only input returns false.
            Assert.False(ParameterTextParser.SplitUserParameterInput(" ", out delimiter, out parameterId, out parameterValue));
        }

        [Theory]
        [InlineData("a=b=c", true, "a", "b=c")]
        [InlineData("=x", true, "=x", null)]
        [InlineData("my id=1", false, null, null)]
        [InlineData(" \t", false, null, null)]
        public void NewSplitRejectsIdsWithInnerWhitespace(string typed, bool ok, string id, string value)
        {
            string parameterId, parameterValue;

            // "=x" has nothing before the sign, so the whole text becomes the id with a null
            // value. An id with a space inside, or blank input, returns false with both outputs
            // null.
            Assert.Equal(ok, ParameterTextParser.SplitUserParameterInputNew(typed, out parameterId, out parameterValue));
            Assert.Equal((id, value), (parameterId, parameterValue));
        }

        [Fact]
        public void CurlyOverloadValueLocksAParameterToAnother()
        {
            var locked = Optional("Locked");
            // The braces name another parameter, and "{other}" still finds Other despite the
            // different case.
            locked.OverloadValue = "{other}";
            var dangling = Optional("Dangling");
            dangling.OverloadValue = "{Missing}";
            var fmd = BuilderMetadata(Function("F", locked, dangling, Optional("Other"))).Get("F");
            IParameterMetadata other;

            Assert.True(fmd.TryGetValueIsLockedToOtherParameter("locked", out other));
            Assert.Equal("Other", other.Id);
            // A braced id that names no parameter of the function returns false.
            Assert.False(fmd.TryGetValueIsLockedToOtherParameter("Dangling", out other));
        }
    }
}
