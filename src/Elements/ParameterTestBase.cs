/*
 * Abstract base for XML-serializable tests that decide whether a parameter value matches. It
 * checks source value constraints and, when given, constraints on either a target parameter in the
 * same function data or the names of its optional parameters. Subclasses supply the display
 * values, the result when source constraints fail and the result when the target parameter is
 * absent. Constraint lists are held as interface lists but serialized through concrete-typed array
 * properties. SetParent links constraints back to this test, and CloneFrom lets subclasses build
 * deep copies.
 */
using Talrotro.FunctionBuilder.Common.Tuples;
using Talrotro.FunctionBuilder.Metadata.Data;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Talrotro.FunctionBuilder.Metadata.Elements
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "This is the xml schema name")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "This is the xml schema name")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix", Justification = "This is the xml schema name")]
    [System.Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "http://functionbuilder.example/schemas/functionbuilder")]
    public abstract class ParameterTestBase : IParameterTestBase
    {
        /// <summary>
        /// Reserved TargetParameterId value: instead of one target parameter, the target
        /// constraints are run against the Ids of the optional parameters that have a non-null
        /// value.
        /// </summary>
        private const string TEST_PARAMETER_NAMES_TARGET_PARAMETER_ID = "{OptionalParameterNames}";

        public abstract void GetDisplayValues(List<KeyDescriptionTuple> displayTuples, IParameterMetadata parameterMetadata, IFunctionData functionData);

        public abstract bool GetDefaultMatch();

        protected abstract bool GetIsMatchForAbsentTargetValue();

        [System.Xml.Serialization.XmlElement]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Required for XmlSerialization")]
        public string Id
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElement]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Required for XmlSerialization")]
        public string Name
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElement]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Required for XmlSerialization")]
        public string TargetParameterId
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlElement]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Required for XmlSerialization")]
        public string TargetParameterSetId
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlIgnore]
        public List<IParameterValueConstraintAbstract> SourceParameterValueConstraints
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlIgnore]
        public List<IParameterValueConstraintAbstract> TargetParameterValueConstraints
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlIgnore]
        public IParameterMetadata Parent
        {
            get;
            set;
        }

        /// <summary>
        /// XmlSerializer cannot handle the interface-typed list, so this array property carries the
        /// source constraints in the XML.
        /// </summary>
        [System.Xml.Serialization.XmlArray, System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = ".ToArray checks for null")]
        public ParameterValueConstraintAbstract[] SerializableSourceParameterValueConstraints
        {
            get
            {
                // Only constraints deriving from ParameterValueConstraintAbstract are kept in the
                // array; a null list serializes as a null array.
                return SourceParameterValueConstraints?.OfType<ParameterValueConstraintAbstract>().ToArray();
            }

            set
            {
                // A null array leaves the list null, which IsMatch treats as having no source
                // constraints.
                SourceParameterValueConstraints = value?.OfType<IParameterValueConstraintAbstract>().ToList();
            }
        }

        [System.Xml.Serialization.XmlArray, System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = ".ToArray checks for null")]
        public ParameterValueConstraintAbstract[] SerializableTargetParameterValueConstraints
        {
            get
            {
                return TargetParameterValueConstraints?.OfType<ParameterValueConstraintAbstract>().ToArray();
            }

            set
            {
                TargetParameterValueConstraints = value?.OfType<IParameterValueConstraintAbstract>().ToList();
            }
        }

        public void SetParent(IParameterMetadata parent)
        {
            Parent = parent;

            // Constraints get this test, not the metadata, as their parent; null lists are
            // skipped.
            SourceParameterValueConstraints?.ForEach(c => c.SetParent(this));
            TargetParameterValueConstraints?.ForEach(c => c.SetParent(this));
        }

        public bool IsMatch(IParameterData sourcePropertyValue, IFunctionData functionData)
        {
            // Deferred so it runs only where needed; an absent or empty source list counts as a
            // match, otherwise every constraint must accept the source value.
            Func<bool> isSourceMatch = () => SourceParameterValueConstraints == null || !SourceParameterValueConstraints.Any() || SourceParameterValueConstraints.All(c => c.IsValueMatch(sourcePropertyValue, functionData));

            // In this case GetDefaultMatch is never consulted, so a failing source test returns
            // false whatever the subclass.
            if (string.IsNullOrEmpty(TargetParameterId) || TargetParameterValueConstraints == null || !TargetParameterValueConstraints.Any())
            {
                // If no target information is provided, then just evaluate the source parameter information
                return isSourceMatch();
            }
            
            if (isSourceMatch())
            {
                // Here a single matching pair suffices. For optional parameters A (value set) and
                // B (value null), only "A" is wrapped as a one-value ParameterData and tested
                // against each target constraint with null function data, and the result is true
                // if any constraint accepts it.
                if (TargetParameterId == TEST_PARAMETER_NAMES_TARGET_PARAMETER_ID)
                {
                    //A Parameter Test for a list of the optional Parameter names has been specified
                    return functionData.Parameters.Keys
                        .Where(pmd => functionData.Parameters[pmd] != null && !pmd.IsMandatory && (string.IsNullOrEmpty(TargetParameterSetId) || pmd.IsMemberOfParameterSet(TargetParameterSetId)))
                        .SelectMany(pmd => TargetParameterValueConstraints.Select(pvc => pvc.IsValueMatch(new ParameterData(new[] { new ParameterValueData() { ObjectValue = pmd.Id, StringValue = pmd.Id } }), null))
                        ).Any(r => r);
                }
                else
                {
                    //A Parameter Test for a specific target Parameter has been specified
                    var parameterMetadata = functionData.Parameters.Keys.FirstOrDefault(k => k.Id == TargetParameterId);

                    // A target parameter absent from the function data yields the test type's
                    // match for an absent target value.
                    if (parameterMetadata == null)
                    {
                        // The subclass decides this case; ParameterRejectionTest returns false
                        // here.
                        return GetIsMatchForAbsentTargetValue();
                    }
                    
                    // The stored value can be null and is passed to the constraints unchanged.
                    var targetParameterValue = functionData.Parameters[parameterMetadata];
                    // Unlike the names branch, every target constraint must accept the value.
                    return TargetParameterValueConstraints.All(c => c.IsValueMatch(targetParameterValue, functionData));
                }
            }
            // Reached only when target information exists but the source constraints rejected the
            // value.
            return GetDefaultMatch();
        }

        public void GetSanityErrors(List<string> errors, string functionId, IEnumerable<IParameterMetadata> parameterMetadatas, string parameterId)
        {
            // The reserved names token is exempt because it names no real parameter;
            // parameterMetadatas is enumerated only when the target id is a real one.
            if (!string.IsNullOrEmpty(TargetParameterId)
                && TargetParameterId != TEST_PARAMETER_NAMES_TARGET_PARAMETER_ID
                && parameterMetadatas.FirstOrDefault(pmd => pmd.Id == TargetParameterId) == null)
            {
                // A missing test Id is reported as "unspecified"; the errors list is only appended
                // to, never cleared.
                errors.Add($"Unknown TargetParameterId: {TargetParameterId} in function: {functionId} parameter: {parameterId} test: {Id ?? "unspecified"}");
            }
        }

        /// <summary>
        /// Constraints are deep-cloned and appended to any existing lists, not replacing them, so
        /// the target should be freshly constructed. Parent is not copied.
        /// </summary>
        protected virtual void CloneFrom(IParameterTestBase parameterTestBase)
        {
            // Scalar identifiers and target settings are overwritten, unlike the constraint lists.
            Id = parameterTestBase.Id;
            Name = parameterTestBase.Name;
            TargetParameterId = parameterTestBase.TargetParameterId;
            TargetParameterSetId = parameterTestBase.TargetParameterSetId;

            // Null or empty source lists leave this list untouched, so it stays null on a fresh
            // instance.
            if (parameterTestBase.SourceParameterValueConstraints != null && parameterTestBase.SourceParameterValueConstraints.Any())
            {
                if (SourceParameterValueConstraints == null)
                {
                    SourceParameterValueConstraints = new List<IParameterValueConstraintAbstract>();
                }

                // Each constraint's Clone result is cast to the concrete base type, so a Clone
                // returning another type throws InvalidCastException.
                SourceParameterValueConstraints.AddRange(parameterTestBase.SourceParameterValueConstraints.Select(pvc => (ParameterValueConstraintAbstract)pvc.Clone()));
            }

            if (parameterTestBase.TargetParameterValueConstraints != null && parameterTestBase.TargetParameterValueConstraints.Any())
            {
                if (TargetParameterValueConstraints == null)
                {
                    TargetParameterValueConstraints = new List<IParameterValueConstraintAbstract>();
                }

                // Target constraints follow the same append rule as the source ones.
                TargetParameterValueConstraints.AddRange(parameterTestBase.TargetParameterValueConstraints.Select(pvc => (ParameterValueConstraintAbstract)pvc.Clone()));
            }
        }
    }
}
