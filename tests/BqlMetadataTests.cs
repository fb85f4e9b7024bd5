/*
 * Checks that BqlMetadata.Fields drops entries whose Id is blank or "ID", and that a field with no
 * Mnemonic or Description falls back to its Id.
 */
using System.Linq;
using Talrotro.FunctionBuilder.Metadata.BQL;
using Xunit;

namespace Talrotro.FunctionBuilder.Metadata.Tests
{
    public class BqlMetadataTests
    {
        [Fact]
        public void FieldsDropBlankAndIdEntriesAndFallBackToTheirId()
        {
            var metadata = new BqlMetadata
            {
                Fields = new[] { new BqlField { Id = "px_last", Mnemonic = "PX", Description = "Last price" }, new BqlField { Id = " " }, new BqlField { Id = "ID" }, new BqlField { Id = "volume" } }
            };

            Assert.Equal(new[] { "px_last", "volume" }, metadata.Fields.Select(f => f.Id));
            Assert.Equal(new[] { "PX", "volume" }, metadata.Fields.Select(f => f.Mnemonic));
            Assert.Equal(new[] { "Last price", "volume" }, metadata.Fields.Select(f => f.Description));
        }
    }
}
