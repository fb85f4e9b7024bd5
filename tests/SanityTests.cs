/*
 * Checks that GetSanityErrors reports each structural fault in the metadata as one text message,
 * in the order shown below for this input.
 */
using System.Collections.Generic;
using Talrotro.FunctionBuilder.Metadata.Elements;
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;
using Xunit;
using static Talrotro.FunctionBuilder.Metadata.Tests.Build;

namespace Talrotro.FunctionBuilder.Metadata.Tests
{
    public class SanityTests
    {
        [Fact]
        public void SanityErrorsNameEachFaultInTheMetadata()
        {
            // The acceptance test targets a parameter id that the function does not have.
            var tested = Optional("P", new ParameterAcceptanceTest { Id = "Range", TargetParameterId = "Missing" });
            // The rejection id "range" differs from the acceptance id "Range" only in case, and it
            // is still reported as a duplicate test id.
            tested.RejectionTests = new List<IParameterRejectionTest> { new ParameterRejectionTest { Id = "range" } };
            var prototyped = Optional("Q");
            // The prototype id names no prototype parameter.
            prototyped.PrototypeParameterId = "Nowhere";
            // Two functions named F and two parameters named Q in the first F produce the first
            // two messages.
            var metadata = BuilderMetadata(Function("F", tested, prototyped, Optional("Q")), Function("F"));

            // For this input the messages come out as duplicate functions, duplicate parameters,
            // the unknown target, the duplicate test and the missing prototype.
            Assert.Equal(new[]
            {
                "Duplicate Id: F",
                "Duplicate Parameter Id: Q in function F",
                "Unknown TargetParameterId: Missing in function: F parameter: P test: Range",
                "Duplicate test id in function F, functionData P",
                "Can't find prototype functionData Nowhere, for function F,  functionData Q",
            }, metadata.GetSanityErrors());
        }
    }
}
