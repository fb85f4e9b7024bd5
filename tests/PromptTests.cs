/*
 * Tests the prompt shown for a function as a sequence of styled text runs. The runs hold the
 * function name, its mandatory parameters in order, any selected optional parameter and a trailing
 * option placeholder.
 */
using System;
using System.Linq;
using Talrotro.FunctionBuilder.Common.Text;
using Xunit;
using static Talrotro.FunctionBuilder.Metadata.Tests.Build;

namespace Talrotro.FunctionBuilder.Metadata.Tests
{
    public class PromptTests
    {
        /// <summary>
        /// Bold together with underline is the decoration that marks the selected runs of the
        /// prompt.
        /// </summary>
        private const TextDecorationEnum Selected = TextDecorationEnum.Bold | TextDecorationEnum.Underline;

        [Fact]
        public void PromptListsMandatoryParametersThenTheSelectedOptionThenThePlaceholder()
        {
            var metadata = BuilderMetadata(Function("PRICE", Mandatory("Security"), Optional("Currency"), Mandatory("Field")));

            var runs = metadata.GetPrompt("price", true, true, "currency").ToList();

            // Field follows Security even though Currency sits between them in the function, and
            // the selected Currency is placed after all mandatory ones.
            Assert.Equal("=PRICE(Security, Field, Currency, [option...])", string.Concat(runs.Select(r => r.Text)));
            // With the second argument true, PRICE is marked as well as Currency; the next test
            // passes false and exactly one run is marked.
            Assert.Equal(new[] { "PRICE", "Currency" }, runs.Where(r => r.Decorations == Selected).Select(r => r.Text));
            // The placeholder run uses the Alternate2 color scheme.
            Assert.Equal(TextColorSchemeEnum.Alternate2, runs.Single(r => r.Text == "[option...]").TextColorScheme);
        }

        [Theory]
        [InlineData("Field", "=PRICE(Security, Field, [option...])", "Field")]
        [InlineData(null, "=PRICE(Security, Field, [option...])", "[option...]")]
        public void SelectedMandatoryParameterOrPlaceholderIsMarked(string selectedId, string text, string marked)
        {
            var metadata = BuilderMetadata(Function("PRICE", Mandatory("Security"), Optional("Currency"), Mandatory("Field")));

            // An optional parameter that is not selected, here Currency, is left out of the
            // prompt.
            var runs = metadata.GetPrompt("PRICE", false, true, selectedId).ToList();

            Assert.Equal(text, string.Concat(runs.Select(r => r.Text)));
            // With no selection, the placeholder is the single marked run.
            Assert.Equal(marked, runs.Single(r => r.Decorations == Selected).Text);
        }

        [Fact]
        public void PromptOfAnUnknownFunctionThrows()
        {
            // Asking for an id not in the metadata throws ArgumentException rather than yielding
            // an empty prompt.
            Assert.Throws<ArgumentException>(() => BuilderMetadata(Function("F")).GetPrompt("G", false, false, null));
        }
    }
}
