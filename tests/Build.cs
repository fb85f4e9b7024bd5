/*
 * Gives the tests short helpers for building functions, parameters, acceptance and rejection tests
 * and entered values, and for looking functions up and validating them. The resulting metadata and
 * data objects are then used the same way as in the example program.
 */
using System.Collections.Generic;
using System.Linq;
using Talrotro.FunctionBuilder.Common.Enumerations;
using Talrotro.FunctionBuilder.Metadata.Data;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Elements;
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;

namespace Talrotro.FunctionBuilder.Metadata.Tests
{
    /// <summary>
    /// Builds metadata and entered values the way a metadata file and a host would.
    /// </summary>
    internal static class Build
    {
        public static FunctionBuilderMetadata BuilderMetadata(params FunctionMetadata[] functions)
        {
            // The functions are stored as a new list, so the array passed in can be changed
            // afterwards without affecting the metadata.
            return new FunctionBuilderMetadata { Functions = functions.Cast<IFunctionMetadata>().ToList() };
        }

        public static FunctionMetadata Function(string id, params ParameterMetadata[] parameters)
        {
            return new FunctionMetadata { Id = id, Parameters = parameters.Cast<IParameterMetadata>().ToList() };
        }

        public static ParameterMetadata Mandatory(string id, params IParameterAcceptanceTest[] tests)
        {
            // A mandatory parameter keeps the default FbParameterType; only Optional marks a
            // parameter as a BbUserParameter, which is what CloneTests later count as the one
            // option.
            return new ParameterMetadata { Id = id, IsMandatory = true, BbParameterDataType = BbParameterDataTypeEnum.String, AcceptanceTests = tests.ToList() };
        }

        public static ParameterMetadata Optional(string id, params IParameterAcceptanceTest[] tests)
        {
            return new ParameterMetadata
            {
                Id = id,
                FbParameterType = FbParameterTypeEnum.BbUserParameter,
                BbParameterDataType = BbParameterDataTypeEnum.String,
                AcceptanceTests = tests.ToList()
            };
        }

        public static ParameterAcceptanceTest Accept(string id, params IParameterValueConstraintAbstract[] constraints)
        {
            // The test's Name is its id plus " failed", for example "Known failed".
            return new ParameterAcceptanceTest { Id = id, Name = id + " failed", SourceParameterValueConstraints = constraints.ToList() };
        }

        public static ParameterRejectionTest Reject(string id, params IParameterValueConstraintAbstract[] constraints)
        {
            return new ParameterRejectionTest { Id = id, Name = id + " failed", SourceParameterValueConstraints = constraints.ToList() };
        }

        public static List<IParameterValueMember<string>> Members(params string[] values)
        {
            // Each member's description is its value plus " description", for example "USD"
            // becomes "USD description".
            return values.Select(v => (IParameterValueMember<string>)new ParameterValueMember<string>(v, v + " description")).ToList();
        }

        public static ParameterValueConstraintByInSet<string> InSet(params string[] values)
        {
            return new ParameterValueConstraintByInSet<string> { Values = Members(values) };
        }

        /// <summary>
        /// Entered values by parameter id, as FunctionData.NewFrom takes them.
        /// </summary>
        public static IFunctionData Values(IFunctionMetadata functionMetadata, params (string Id, object Value)[] values)
        {
            // Each value is wrapped in a one-element array; ToDictionary throws an
            // ArgumentException if the same Id appears twice.
            return FunctionData.NewFrom(functionMetadata, values.ToDictionary(v => v.Id, v => (IEnumerable<object>)new[] { v.Value }));
        }

        public static IFunctionMetadata Get(this FunctionBuilderMetadata metadata, string functionId)
        {
            IFunctionMetadata functionMetadata;
            // Returns null instead of throwing when no function matches, so tests can assert with
            // Assert.Null.
            return metadata.TryGetFunctionMetadata(functionId, out functionMetadata) ? functionMetadata : null;
        }

        /// <summary>
        /// Validates the entered values and returns every error found.
        /// </summary>
        public static List<MetadataError> Errors(this FunctionBuilderMetadata metadata, string functionId, IFunctionData functionData)
        {
            // GetFunctionErrors stores its findings in functionData, so it has to run before
            // GetAllErrors collects them.
            metadata.GetFunctionErrors(functionId, functionData);
            return functionData.GetAllErrors().ToList();
        }
    }
}
