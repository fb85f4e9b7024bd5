using System.Linq;
using Talrotro.FunctionBuilder.Common.Enumerations;
using Talrotro.FunctionBuilder.Metadata.Data;
using Talrotro.FunctionBuilder.Metadata.Elements;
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

            Assert.Empty(metadata.Errors("F", FunctionData.NewFrom(fmd, fmd.Parameters[0], 5)));
            Assert.Equal(MetadataError.ErrorReasonEnum.AcceptFail, metadata.Errors("F", FunctionData.NewFrom(fmd, fmd.Parameters[0], 3)).Single().ErrorReason);
        }

        [Fact]
        public void UnknownParameterIsReportedByItsId()
        {
            var metadata = BuilderMetadata(Function("F", Optional("Known")));
            var data = new FunctionData();
            data.Parameters.Add(new ParameterMetadata { Id = "Bogus" }, new ParameterData());

            var error = metadata.Errors("F", data).Single();

            Assert.Equal(MetadataError.ErrorReasonEnum.UnknownParameterName, error.ErrorReason);
            Assert.Equal("Unknown parameter name: Bogus", error.TestName);
        }
    }
}
