using Talrotro.FunctionBuilder.Common.Enumerations;
using Talrotro.FunctionBuilder.Common.Tuples;
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Talrotro.FunctionBuilder.Common.Text;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Tuples;
using Talrotro.FunctionBuilder.Metadata.Utility;

namespace Talrotro.FunctionBuilder.Metadata.Elements
{
    /// <summary>
    /// Root metadata object for an Excel product
    /// </summary>
    [Serializable]
    [XmlType(Namespace = Namespace.TalrotroXmlNamespace)]
    public class FunctionBuilderMetadata : IFunctionBuilderMetadata
    {
        /// <summary>
        /// Set once the parent links have been filled in, because IsExtended can come back true
        /// from XML and then the expansion steps are skipped.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Not serialized. These templates are merged into functions by Id on first use. A
        /// duplicate Id makes the dictionary build throw.
        /// </summary>
        [XmlIgnore]
        public List<ParameterMetadata> PrototypeParameters { get; set; }
        [XmlIgnore]
        public List<IFunctionMetadata> Functions { get; set; }
        
        [XmlElement]
        public bool IsExtended { get; set; }

        [XmlArray]
        public FunctionMetadata[] SerializableFunctions {
            get {
                return Functions?.OfType<FunctionMetadata>().ToArray();
            }

            set {
                // Assigning null clears Functions. Later lookups then fail with a null reference.
                Functions = value?.OfType<IFunctionMetadata>().ToList();
            }
        }

        /// <summary>
        /// Given a function Id, return its metadata
        /// </summary>
        /// <param name="functionId">Function Id</param>
        /// <param name="functionMetadata">Function metadata</param>
        /// <param name="matchAlternativeNames">Evaluate alternative names also</param>
        /// <returns>Was the match successful</returns>
        public bool TryGetFunctionMetadata(string functionId, out IFunctionMetadata functionMetadata, bool matchAlternativeNames = false)
        {
            // Returning early here skips Initialize, so a blank lookup never triggers expansion.
            if (string.IsNullOrEmpty(functionId))
            {
                functionMetadata = null;
                return false;
            }

            Initialize();
            // The first match wins. With duplicate Ids, later entries are unreachable;
            // GetSanityErrors reports them.
            functionMetadata = Functions.FirstOrDefault(f => string.Equals(functionId, f.Id, StringComparison.InvariantCultureIgnoreCase) ||
            (matchAlternativeNames && f.AlternativeNames != null && f.AlternativeNames.Contains(functionId, StringComparer.InvariantCultureIgnoreCase)));
            return functionMetadata != null;
        }

        /// <summary>
        /// Given a function Id and parameter Id, return the metadata
        /// </summary>
        /// <param name="functionId">Function Id</param>
        /// <param name="parameterId">Parameter Id</param>
        /// <param name="functionMetadata">Function metadata</param>
        /// <param name="parameterMetadata">Parameter metadata</param>
        /// <param name="matchAlternativeNames">Evaluate alternative names also</param>
        /// <returns>Was the match successful</returns>
        public bool TryGetMetadata(
            string functionId, 
            string parameterId, 
            out IFunctionMetadata functionMetadata, 
            out IParameterMetadata parameterMetadata, 
            bool matchAlternativeNames = false)
        {
            // Only null is rejected here. An empty id falls through to TryGetFunctionMetadata,
            // which returns false.
            if ((functionId == null) || (parameterId == null))
            {
                functionMetadata = null;
                parameterMetadata = null;
                return false;
            }

            if (TryGetFunctionMetadata(functionId, out functionMetadata, matchAlternativeNames))
            {
                if (functionMetadata.TryGetParameterMetadata(parameterId, out parameterMetadata, matchAlternativeNames))
                {
                    return true;
                }
            }

            // functionMetadata is left set when only the parameter lookup fails, so callers can
            // still use the function.
            parameterMetadata = null;
            return false;
        }

        /// <summary>
        /// Evaluates parameter errors for the function
        /// </summary>
        /// <param name="functionId">Function to evaluate errors for</param>
        /// <param name="functionData">FunctionData containing current values and errors</param>
        public void GetFunctionErrors(string functionId, IFunctionData functionData)
        {
            if (string.IsNullOrEmpty(functionId))
            {
                throw new ArgumentException("functionId is null or empty", nameof(functionId));
            }

            if (functionData == null)
            {
                throw new ArgumentException("parameterValues is null", nameof(functionData));
            }

            IFunctionMetadata functionMetadata;
            if (TryGetFunctionMetadata(functionId, out functionMetadata))
            {
                functionMetadata.GetParameterErrors(functionData);
            }
            else
            {
                // An unknown function is recorded as an error on functionData and does not throw.
                functionData.Errors.Add(new MetadataError
                {
                    ErrorReason = MetadataError.ErrorReasonEnum.InvalidFunctionName,
                    TestName = $"'{functionId}' is not as valid function name"
                });
            }
        }

        /// <summary>
        /// Note dynamic evaluation can throw exceptions all over the place
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> GetSanityErrors()
        {
            Initialize();
            var errors = new List<string>();
            // Ids are grouped ignoring case, as lookups do. So "Sum" and "SUM" are reported here.
            Functions
                .GroupBy(fmd => fmd.Id, (id, ids) => new IdCountTuple { Id = id, Count = ids.Count() }, StringComparer.InvariantCultureIgnoreCase)
                .Where(s => s.Count > 1)
                .ToList()
                .ForEach(s => errors.Add($"Duplicate Id: {s.Id}"));
            Dictionary<string, IParameterMetadata> prototypeParameters = new Dictionary<string, IParameterMetadata>();
            if (PrototypeParameters != null && PrototypeParameters.Any())
            {
                // A duplicate prototype Id makes Add throw, which ends the whole sanity check.
                PrototypeParameters.ForEach(pp => { prototypeParameters.Add(pp.Id, pp); });
            }
            Functions.ForEach(fmd => fmd.GetSanityErrors(errors, prototypeParameters));
            return errors;
        }

        /// <summary>
        /// Get matching list of functions from which to choose
        /// </summary>
        /// <param name="userString">What the user typed</param>
        /// <param name="functionFilterPredicate">Limit the functions in the list</param>
        /// <returns>List of matching tuples to present</returns>
        public IEnumerable<KeyDescriptionTuple> GetFunctionListDisplayValues(string userString, Predicate<IFunctionMetadata> functionFilterPredicate)
        {
            Initialize();
            // Functions with no BbHelpId get null help fields, so whitespace-only ids count as
            // absent.
            return KeyDescriptionTuple.GetMatchingTuplesWithKeyStartPreference(
                        Functions
                            .Where(fmd => (functionFilterPredicate == null) || functionFilterPredicate(fmd))
                            .Select(fmd => new KeyDescriptionTuple
                            {
                                Key = fmd.Id,
                                DisplayName = fmd.DisplayName,
                                Description = fmd.ShortDescription,
                                BbHelpId = string.IsNullOrWhiteSpace(fmd.BbHelpId) ? null : fmd.BbHelpId,
                                BbHelpTooltip = string.IsNullOrWhiteSpace(fmd.BbHelpId) ? null : $"Help for the {fmd.DisplayName} function."
                            })
                            .ToList(),
                        userString);
        }

        /// <summary>
        /// Returns the master function followed by every function whose OverloadsFunctionId names
        /// it. Unlike the lookups, it does not call Initialize and compares Ids case-sensitively.
        /// </summary>
        public IEnumerable<IFunctionMetadata> GetOverloadSet(IFunctionMetadata functionMetadata)
        {
            var masterFunctionId = functionMetadata.OverloadsFunctionId ?? functionMetadata.Id;
            return Functions.Where(f => f.Id == masterFunctionId)
                    .Concat(Functions.Where(f => f.OverloadsFunctionId == masterFunctionId));
        }

        /// <summary>
        /// Return structured text for the indicated function
        /// </summary>
        /// <param name="functionId">Function in question</param>
        /// <param name="isFunctionIdSelected">Highlight function name</param>
        /// <param name="isParameterSelected">Highlight parameter</param>
        /// <param name="selectedParameterId">Which parameter is selected</param>
        /// <returns>Formatted prompt</returns>
        public IEnumerable<TextRun> GetPrompt(string functionId, bool isFunctionIdSelected, bool isParameterSelected, string selectedParameterId)
        {
            IFunctionMetadata fmd;
            // This method throws instead of returning empty when the function is unknown.
            if (TryGetFunctionMetadata(functionId, out fmd))
            {
                return fmd.GetPrompt(isFunctionIdSelected, isParameterSelected, selectedParameterId);
            }

            throw new ArgumentException($"Can't find FunctionMetadata for {nameof(functionId)} = {functionId}", nameof(functionId));
        }

        private void Initialize()
        {
            // Expansion runs at most once per object, and not at all if IsExtended was loaded as
            // true.
            if (!IsExtended)
            {
                //
                // The order of ApplyPrototypes and ApplyOverloads matters in that we want to expand prototypes first
                // so that the overloads added don't have to be prototype expanded
                //
                ApplyPrototypes();
                // Parents are set after each step because the next step, or newly added overload
                // functions, may rely on them.
                PopulateParentInHierarchy();
                ApplyOverloads();
                PopulateParentInHierarchy();
                IsExtended = true;
            }
            // Parent links are not serialized. This covers metadata loaded already extended, where
            // the block above is skipped.
            if (!_isInitialized)
            {
                PopulateParentInHierarchy();
                _isInitialized = true;
            }
        }

        private void ApplyPrototypes()
        {
            if (PrototypeParameters != null && PrototypeParameters.Any())
            {
                Dictionary<string, IParameterMetadata> prototypeParameters = new Dictionary<string, IParameterMetadata>();
                // Same duplicate-Id rule as in GetSanityErrors: Add throws on a repeated prototype
                // Id.
                PrototypeParameters.ForEach(pp => { prototypeParameters.Add(pp.Id, pp); });
                Functions.ForEach(f => f.ApplyPrototypes(prototypeParameters));
            }
        }

        private void PopulateParentInHierarchy()
        {
            Functions.ForEach(fmd => fmd.SetParent(this));
        }

        /// <summary>
        /// Where any function has overloads, add those functions that are NOT a master function
        /// </summary>
        private void ApplyOverloads()
        {
            // ToList materializes the new functions first, so Functions is not modified while it
            // is being enumerated.
            var extraFunctions = Functions.SelectMany(fmd => fmd.ApplyOverloads()).ToList();
            Functions.AddRange(extraFunctions);
            // Sorting places the added overloads in comparer order rather than at the end of the
            // list.
            Functions.Sort(FunctionMetadata.GetComparer());
        }
    }
}
