/*
 * Tests the list of functions offered for selection: which functions match the typed text, in what
 * order, and how the help id and help tooltip are filled for each entry.
 */
using System.Linq;
using Talrotro.FunctionBuilder.Metadata.Elements;
using Xunit;
using static Talrotro.FunctionBuilder.Metadata.Tests.Build;

namespace Talrotro.FunctionBuilder.Metadata.Tests
{
    public class FunctionListTests
    {
        /// <summary>
        /// Makes a function with the given description and an optional help id, which are the
        /// fields the list matches on and shows.
        /// </summary>
        private static FunctionMetadata Described(string id, string description, string helpId = null)
        {
            var function = Function(id);
            function.ShortDescription = description;
            function.BbHelpId = helpId;
            return function;
        }

        [Fact]
        public void KeyStartMatchesComeFirstThenThoseThatContainTheText()
        {
            var metadata = BuilderMetadata(Described("HISTORY", "The price history"), Described("YIELD", "Yield"), Described("PRICE", "Price"));

            // Typing "pri" puts PRICE, whose key starts with it, before HISTORY, whose description
            // only contains "price". YIELD matches neither and is dropped.
            Assert.Equal(new[] { "PRICE", "HISTORY" }, metadata.GetFunctionListDisplayValues("pri", null).Select(t => t.Key));
            // Empty text matches every function, and the predicate then removes PRICE.
            Assert.Equal(new[] { "HISTORY", "YIELD" }, metadata.GetFunctionListDisplayValues("", f => f.Id != "PRICE").Select(t => t.Key));
        }

        [Fact]
        public void HelpFieldsAreNullWhenTheHelpIdIsBlank()
        {
            var metadata = BuilderMetadata(Described("PRICE", "Price", "H1"), Described("YIELD", "Yield", " "));

            var tuples = metadata.GetFunctionListDisplayValues(null, null).ToList();

            Assert.Equal("H1", tuples[0].BbHelpId);
            // A non-blank help id produces a tooltip naming the function id. A whitespace-only id
            // leaves both help fields null.
            Assert.Equal("Help for the PRICE function.", tuples[0].BbHelpTooltip);
            Assert.Null(tuples[1].BbHelpId);
            Assert.Null(tuples[1].BbHelpTooltip);
        }
    }
}
