/*
 * Tests that FunctionBuilderMetadata survives a save and load through XmlSerializer. Functions,
 * parameter order and flags, acceptance tests with generic constraint values, descriptions and
 * per-flavor help ids must all come back intact. RoundTrip writes the object to an in-memory
 * string and reads a new object back, so every assertion runs on the loaded copy and never on the
 * objects built in the test.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Talrotro.FunctionBuilder.Common.Enumerations;
using Talrotro.FunctionBuilder.Metadata.Elements;
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;
using Xunit;

namespace Talrotro.FunctionBuilder.Metadata.Tests
{
    public class MetadataXmlTests
    {
        /// <summary>
        /// Serializes into a StringWriter and deserializes from a StringReader over the same text,
        /// so the XML never leaves memory.
        /// </summary>
        internal static FunctionBuilderMetadata RoundTrip(FunctionBuilderMetadata metadata)
        {
            var serializer = new XmlSerializer(typeof(FunctionBuilderMetadata));
            var writer = new StringWriter();
            serializer.Serialize(writer, metadata);
            return (FunctionBuilderMetadata)serializer.Deserialize(new StringReader(writer.ToString()));
        }

        [Fact]
        public void SavedMetadataLoadsBackWithParametersAndTests()
        {
            // A String parameter with one acceptance test that allows only USD, used to check that
            // nested tests and generic constraint types keep their shape.
            var currency = new ParameterMetadata
            {
                Id = "Currency",
                BbParameterDataType = BbParameterDataTypeEnum.String,
                AcceptanceTests = new List<IParameterAcceptanceTest>
                {
                    new ParameterAcceptanceTest
                    {
                        Id = "Known",
                        Name = "Known currency",
                        SourceParameterValueConstraints = new List<IParameterValueConstraintAbstract>
                        {
                            new ParameterValueConstraintByInSet<string>
                            {
                                // Each set member has a primary value and a short description, and
                                // both are checked after loading.
                                Values = new List<IParameterValueMember<string>> { new ParameterValueMember<string>("USD", "US dollar") }
                            }
                        }
                    }
                }
            };
            var metadata = new FunctionBuilderMetadata
            {
                Functions = new List<IFunctionMetadata>
                {
                    new FunctionMetadata
                    {
                        Id = "PRICE",
                        Parameters = new List<IParameterMetadata> { new ParameterMetadata { Id = "Security", IsMandatory = true }, currency }
                    }
                }
            };

            IFunctionMetadata loaded;
            // The lower-case lookup runs on the loaded copy, so the case-insensitive search also
            // works on deserialized data.
            Assert.True(RoundTrip(metadata).TryGetFunctionMetadata("price", out loaded));

            // Parameter order and the IsMandatory flag survive the round trip.
            Assert.Equal(new[] { "Security", "Currency" }, loaded.Parameters.Select(p => p.Id));
            Assert.True(loaded.Parameters[0].IsMandatory);
            var test = loaded.Parameters[1].AcceptanceTests.Single();
            Assert.Equal("Known currency", test.Name);
            // The constraint comes back as the same closed generic type,
            // ParameterValueConstraintByInSet<string>, so this cast succeeds.
            var member = ((ParameterValueConstraintByInSet<string>)test.SourceParameterValueConstraints.Single()).Values.Single();
            Assert.Equal("USD", member.PrimaryValue);
            Assert.Equal("US dollar", member.ShortDescription);
        }

        [Fact]
        public void DescriptionsTravelAsCDataAndLongFallsBackToShort()
        {
            // The description holds the XML-special characters < and & plus a newline, all of
            // which must come back unchanged.
            var metadata = Build.BuilderMetadata(new FunctionMetadata { Id = "F", ShortDescription = "a < b & c\nnext line", Parameters = new List<IParameterMetadata>() });

            var loaded = RoundTrip(metadata).Get("F");

            Assert.Equal("a < b & c\nnext line", loaded.ShortDescription);
            // LongDescription was never set, yet the loaded copy reports the short description for
            // it.
            Assert.Equal("a < b & c\nnext line", loaded.LongDescription);
        }

        [Fact]
        public void PerFlavorHelpIdsSurviveSaveAndLoad()
        {
            var parameter = Build.Optional("Currency");
            // Help ids are kept per function flavor, on the parameter here and on the function
            // just below.
            parameter.BbHelpIds = new Dictionary<FunctionFlavorEnum, string> { { FunctionFlavorEnum.Reference, "H-REF" } };
            var function = Build.Function("PRICE", parameter);
            function.BbHelpIds = new Dictionary<FunctionFlavorEnum, string> { { FunctionFlavorEnum.Reference, "F-REF" } };

            var loaded = RoundTrip(Build.BuilderMetadata(function)).Get("PRICE");

            // Both the function-level and the parameter-level entries are read back under the
            // Reference key.
            Assert.Equal("F-REF", loaded.BbHelpIds[FunctionFlavorEnum.Reference]);
            Assert.Equal("H-REF", loaded.Parameters.Single().BbHelpIds[FunctionFlavorEnum.Reference]);
        }
    }
}
