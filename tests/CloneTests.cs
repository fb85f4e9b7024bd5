/*
 * Checks that overloads and prototype-based parameters are built from clones that keep every piece
 * of their source's state. This covers hint text, parameter types, option lists, constraint
 * settings and value types from other assemblies. It also checks that FunctionData keeps its
 * flavor when cloned.
 */
using System.Collections.Generic;
using System.Linq;
using Talrotro.FunctionBuilder.Common.Enumerations;
using Talrotro.FunctionBuilder.Common.Tuples;
using Talrotro.FunctionBuilder.Metadata.Data;
using Talrotro.FunctionBuilder.Metadata.Elements;
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;
using Xunit;
using static Talrotro.FunctionBuilder.Metadata.Tests.Build;

namespace Talrotro.FunctionBuilder.Metadata.Tests
{
    /// <summary>
    /// Overloads and prototypes are built from clones, so a clone must keep all its source's state.
    /// </summary>
    public class CloneTests
    {
        [Fact]
        public void OverloadKeepsTheBaseFunctionsStateAndOptions()
        {
            var function = Function("PRICE", Mandatory("Security"), Optional("Currency"));
            function.HintText = "hint";
            function.Overloads = new List<IFunctionOverloadMetadata> { new FunctionOverloadMetadata { Id = "PRICE.FX" } };
            var metadata = BuilderMetadata(function);

            // The overload is found by its own Id, "PRICE.FX", even though the metadata lists only
            // PRICE.
            var overload = metadata.Get("PRICE.FX");

            Assert.Equal("hint", overload.HintText);
            Assert.Equal("PRICE", overload.OverloadsFunctionId);
            // Parameters[1] is Currency, which Optional marked as a BbUserParameter; the clone
            // must keep that type.
            Assert.Equal(FbParameterTypeEnum.BbUserParameter, overload.Parameters[1].FbParameterType);
            var baseOptions = new List<KeyDescriptionTuple>();
            var overloadOptions = new List<KeyDescriptionTuple>();
            metadata.Get("PRICE").GetOptionalParameterDisplayValues(baseOptions, new FunctionData());
            overload.GetOptionalParameterDisplayValues(overloadOptions, new FunctionData());
            // Both lists are filled from empty FunctionData, so any difference in keys comes from
            // the clone alone.
            Assert.Equal(baseOptions.Select(t => t.Key), overloadOptions.Select(t => t.Key));
            // Only Currency counts as an option, because Security was built with Mandatory.
            Assert.Single(overloadOptions);
        }

        [Fact]
        public void PrototypeTestsKeepTheirConstraintsState()
        {
            // Each of the three constraint kinds carries a setting of its own, namely Multiple or
            // IsOptionalMatch, which must survive being copied into the parameter.
            var prototypeTest = Accept("Lot",
                new ParameterValueConstraintByMultiple<int> { Multiple = 5 },
                new ParameterValueConstraintByInSet<string> { IsOptionalMatch = true, Values = Members("A") },
                new ParameterValueConstraintBySubsetInSet<string> { IsOptionalMatch = true, Values = Members("B") });
            prototypeTest.TargetParameterSetId = "Set";
            var parameter = Optional("Size");
            // Size names Proto as its prototype; Size has no tests of its own, so the test it ends
            // up with comes from Proto.
            parameter.PrototypeParameterId = "Proto";
            var metadata = BuilderMetadata(Function("F", parameter));
            metadata.PrototypeParameters = new List<ParameterMetadata> { Optional("Proto", prototypeTest) };

            // The test is read from F's Size parameter, not from the prototype list.
            var test = metadata.Get("F").Parameters[0].AcceptanceTests.Single();

            Assert.Equal("Set", test.TargetParameterSetId);
            var constraints = test.SourceParameterValueConstraints;
            Assert.Equal(5, ((ParameterValueConstraintByMultiple<int>)constraints[0]).Multiple);
            Assert.True(((ParameterValueConstraintByInSet<string>)constraints[1]).IsOptionalMatch);
            Assert.True(((ParameterValueConstraintBySubsetInSet<string>)constraints[2]).IsOptionalMatch);
        }

        [Fact]
        public void PrototypeAndConstraintKeepAValueTypeFromAnotherAssembly()
        {
            // System.Uri comes from a different assembly from the metadata library, so the value
            // type must be carried over as a Type rather than looked up again.
            var prototype = Optional("Proto", Accept("Link", new ParameterValueConstraintByInSet<System.Uri>()));
            prototype.ValueType = typeof(System.Uri);
            var parameter = Optional("Link");
            parameter.PrototypeParameterId = "Proto";
            var metadata = BuilderMetadata(Function("F", parameter));
            metadata.PrototypeParameters = new List<ParameterMetadata> { prototype };

            var link = metadata.Get("F").Parameters[0];

            Assert.Equal(typeof(System.Uri), link.ValueType);
            // The constraint inside the copied acceptance test must keep Uri as well, not only the
            // parameter.
            Assert.Equal(typeof(System.Uri), link.AcceptanceTests.Single().SourceParameterValueConstraints[0].ValueType);
        }

        [Fact]
        public void FunctionDataCloneKeepsTheFlavor()
        {
            var data = new FunctionData { FunctionFlavor = FunctionFlavorEnum.Bulk };

            // Bulk is not the enum's default, so the assertion fails if Clone leaves the flavor
            // unset.
            Assert.Equal(FunctionFlavorEnum.Bulk, data.Clone().FunctionFlavor);
        }
    }
}
