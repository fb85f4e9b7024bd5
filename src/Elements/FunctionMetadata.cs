/*
 * Holds the metadata for one function: its parameters, help ids, visibility and overload
 * definitions. The object round-trips through XmlSerializer and answers the questions an editor
 * asks while a user builds a call. The live parameter list and the help-id dictionary are
 * XmlIgnore'd and travel through array-shaped proxy properties instead. After loading,
 * ApplyPrototypes and SetParent connect each parameter to shared prototypes and back to this
 * function, and ApplyOverloads clones this instance once per overload definition and patches each
 * clone. Other helpers parse "ParameterId=Value" text, write MetadataError entries into an
 * IFunctionData, and build styled prompt runs, and many of them read Parameters directly, so they
 * fail when it is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Talrotro.FunctionBuilder.Common.ApiSettings;
using Talrotro.FunctionBuilder.Common.Enumerations;
using Talrotro.FunctionBuilder.Common.ExtensionMethods;
using Talrotro.FunctionBuilder.Common.Text;
using Talrotro.FunctionBuilder.Common.Tuples;
using Talrotro.FunctionBuilder.Metadata.Data;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Enumerations;
using Talrotro.FunctionBuilder.Metadata.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Parsers;
using Talrotro.FunctionBuilder.Metadata.Tuples;
using Talrotro.FunctionBuilder.Metadata.Utility;

namespace Talrotro.FunctionBuilder.Metadata.Elements
{
    // XmlSerializer must be told every concrete closed generic type that may appear where a
    // base-typed property is serialized. A constraint or member type that is missing from this
    // list cannot be written or read through such a property.
    [XmlType(Namespace = "http://talrotro.com/schemas/functionbuilder")]
    [XmlInclude(typeof(ParameterValueConstraintByInSet<string>))]
    [XmlInclude(typeof(ParameterValueConstraintByExSet<string>))]
    [XmlInclude(typeof(ParameterValueConstraintByInSet<int>))]
    [XmlInclude(typeof(ParameterValueConstraintByExSet<int>))]
    [XmlInclude(typeof(ParameterValueConstraintByInSet<bool>))]
    [XmlInclude(typeof(ParameterValueConstraintByInRange<int>))]
    [XmlInclude(typeof(ParameterValueConstraintByExRange<int>))]
    [XmlInclude(typeof(ParameterValueConstraintByInRange<decimal>))]
    [XmlInclude(typeof(ParameterValueConstraintByExRange<decimal>))]
    [XmlInclude(typeof(ParameterValueConstraintByInRange<DateTime>))]
    [XmlInclude(typeof(ParameterValueConstraintByExRange<DateTime>))]
    [XmlInclude(typeof(ParameterValueConstraintByHasValue<string>))]
    [XmlInclude(typeof(ParameterValueConstraintByHasValue<int>))]
    [XmlInclude(typeof(ParameterValueConstraintByHasValue<decimal>))]
    [XmlInclude(typeof(ParameterValueConstraintByHasValue<DateTime>))]
    [XmlInclude(typeof(ParameterValueMember<string>))]
    [XmlInclude(typeof(ParameterValueMember<int>))]
    [XmlInclude(typeof(ParameterValueMember<decimal>))]
    [XmlInclude(typeof(ParameterValueMember<DateTime>))]
    [XmlInclude(typeof(ParameterValueConstraintByInRegex<string>))]
    [XmlInclude(typeof(ParameterValueConstraintByExRegex<string>))]
    [XmlInclude(typeof(ParameterValueConstraintByAnthing<string>))]
    [XmlInclude(typeof(ParameterValueConstraintByMultiple<int>))]
    [XmlInclude(typeof(ParameterValueConstraintByMultiple<decimal>))]
    [XmlInclude(typeof(ParameterValueConstraintBySubsetInSet<string>))]
    [XmlInclude(typeof(ParameterValueConstraintByNoValue<string>))]
    [Serializable]
    public class FunctionMetadata : NamedElementBase, ICloneable, IFunctionMetadata
    {
        // Orders functions by DisplayName, ignoring case under the invariant culture, so "abs"
        // sorts before "Avg". string.Compare places a null name before any non-null name.
        private class FunctionMetadataComparer : IComparer<IFunctionMetadata>
        {
            public int Compare(IFunctionMetadata x, IFunctionMetadata y)
            {
                return string.Compare(x.DisplayName, y.DisplayName, StringComparison.InvariantCultureIgnoreCase);
            }
        }

        // Returns a new comparer on each call. The nested class stays private, so callers see only
        // IComparer.
        public static IComparer<IFunctionMetadata> GetComparer()
        {
            return new FunctionMetadataComparer();
        }

        // XmlSerializer calls this constructor and then sets only the elements found in the XML,
        // so a document without an IsVisible element leaves the function visible.
        public FunctionMetadata()
        {
            IsVisible = true;
        }

        [XmlElement]
        public BbFunctionReturnTypes BbFunctionReturnType { get; set; }

        [XmlElement]
        public string BbHelpId { get; set; }

        // This is not serialized directly. It is written and read through SerializableBbHelpIds,
        // and it may be null.
        [XmlIgnore]
        public Dictionary<FunctionFlavorEnum, string> BbHelpIds { get; set; }

        [XmlElement]
        public BbFunctionFlagsEnum BbFunctionFlags { get; set; }

        // This is not serialized by this class. ApplyOverloads reads it, and a clone made by
        // CloneFrom leaves it null, so overload clones never produce further overloads.
        [XmlIgnore]
        public List<IFunctionOverloadMetadata> Overloads { get; set; }

        // Set on each clone made by CreateOverloadedFunctionMetadata to the Id of the function it
        // was cloned from.
        [XmlElement]
        public string OverloadsFunctionId { get; set; }

        [XmlElement]
        public bool DoKeepOverloadFunctionName { get; set; }

        [XmlElement]
        public string ApiRegistryId { get; set; }

        [XmlElement]
        public string HintText { get; set; }

        [XmlElement]
        public FunctionListVisibility[] FunctionListVisibilities { get; set; }

        [XmlElement]
        public bool IsVisible { get; set; }

        [XmlElement]
        public bool IsSupportsFunctionFlavor { get; set; }

        [XmlElement]
        public string OptionalParameterProviderServiceName { get; set; }

        [XmlElement]
        public string CustomFunctionMetadataFilterName { get; set; }

        // The live parameter list. It is persisted only through SerializableParameters and may be
        // null after loading if the XML has no parameter array.
        [XmlIgnore]
        public List<IParameterMetadata> Parameters { get; set; }

        // Assigned by SetParent and not serialized.
        [XmlIgnore]
        public IFunctionBuilderMetadata Parent { get; set; }

        [XmlArray]
        public ParameterMetadata[] SerializableParameters
        {
            get
            {
                if (Parameters == null)
                {
                    return null;
                }

                // OfType keeps only the concrete ParameterMetadata entries, so any other
                // IParameterMetadata implementation in the list is left out of the XML.
                return Parameters.OfType<ParameterMetadata>().ToArray();
            }
            set
            {
                // A null array gives a null list rather than an empty one. Otherwise a new list is
                // built from the array.
                Parameters = value != null ? value.OfType<IParameterMetadata>().ToList() : null;
            }
        }

        // Dictionary is not XML-serializable, so the help ids travel as an array of serializable
        // key/value pairs.
        [XmlArray]
        public SerializableKeyValuePair<FunctionFlavorEnum, string>[] SerializableBbHelpIds
        {
            get
            {
                // Each dictionary entry is copied into a new serializable pair, in the
                // dictionary's enumeration order.
                return BbHelpIds == null ? null : BbHelpIds.Select(kvp => new SerializableKeyValuePair<FunctionFlavorEnum, string> { Key = kvp.Key, Value = kvp.Value }).ToArray();
            }
            set
            {
                if (value != null)
                {
                    var rv = new Dictionary<FunctionFlavorEnum, string>();
                    // Dictionary.Add throws ArgumentException when the XML holds two entries for
                    // the same flavor, so flavors must be unique.
                    value.ForEach(kvp => rv.Add(kvp.Key, kvp.Value));
                    BbHelpIds = rv;
                }
                else
                {
                    BbHelpIds = null;
                }
            }
        }

        // Returns the text before the first '.', so "ABC.X.Y" gives "ABC". An Id without a dot, or
        // a null Id, is returned unchanged.
        public string GetBaseFunctionId()
        {
            if (Id != null)
            {
                int idx = Id.IndexOf('.');
                if (idx >= 0)
                {
                    return Id.Substring(0, idx);
                }
            }
            return Id;
        }

        public bool TryGetParameterMetadata(string parameterId, out IParameterMetadata parameterMetadata, bool matchAlternativeNames = false)
        {
            if (parameterId == null)
            {
                throw new ArgumentNullException("parameterId");
            }

            // Ids match case-insensitively, and alternative names count only when requested, with
            // the first matching parameter winning. A null Parameters list throws here.
            parameterMetadata = Parameters.FirstOrDefault(
                p => parameterId.Equals(p.Id, StringComparison.InvariantCultureIgnoreCase)
                     || (matchAlternativeNames && p.AlternativeNames != null
                         && p.AlternativeNames.Any(an => parameterId.Equals(an, StringComparison.InvariantCultureIgnoreCase))));

            return parameterMetadata != null;
        }

        /// <summary>
        /// Develops a list of sanity errors - problems with the function metadata file that cause run-time errors.
        /// Viz: duplicate parameter names, or references to missing prototype parameters)
        /// </summary>
        public void GetSanityErrors(List<string> errors, Dictionary<string, IParameterMetadata> prototypeParameters)
        {
            // Check for duplicate parameter ids

            if (Parameters != null)
            {
                // Groups by the default string equality, which is case-sensitive, so "Fld" and
                // "fld" are not reported here. Each repeated id is reported once, however many
                // times it occurs.
                Parameters.GroupBy(pmd => pmd.Id, pmd => pmd, (id, pmds) => new IdCountTuple {Id = id, Count = pmds.Count()})
                    .Where(idc => idc.Count > 1)
                    .ToList()
                    .ForEach(s => errors.Add(string.Format("Duplicate Parameter Id: {0} in function {1}", s.Id, Id)));

                // Each parameter then runs its own checks, given the function id, the full sibling
                // list and the prototypes.
                Parameters.ForEach(p => p.GetSanityErrors(errors, Id, Parameters, prototypeParameters));
            }
        }

        /// <summary>
        /// Attempts to parse the user's parameter input. The expected format for a parameter is:
        /// ParameterId=Value
        /// 
        /// The '=' indicates that the value for the function parameter is to follow.
        /// </summary>
        /// <param name="userString">The user input string</param>
        /// <param name="parameterMetadata">OUT: The parameter metadata that the user string represents provided that it parsed correctly</param>
        /// <param name="parameterValueString">OUT: The parameter input string identifying what the value of the parameter is to be</param>
        public bool TryParseUserParameterInput(string userString, out IParameterMetadata parameterMetadata, out string parameterValueString)
        {
            bool hasEqualsSign;
            string parameterIdString, pvsTemp;
            // The parser splits the text into an id part and a value part and reports whether an
            // '=' was present. Parsing failure and an unknown id both end in the failure path
            // below.
            if (ParameterTextParser.SplitUserParameterInput(userString, out hasEqualsSign, out parameterIdString, out pvsTemp))
            {
                IParameterMetadata pm;
                // Alternative names are accepted here, so a user may type any alias of a
                // parameter.
                if (TryGetParameterMetadata(parameterIdString, out pm, matchAlternativeNames: true))
                {
                    parameterMetadata = pm;
                    // The value is returned as null when no '=' was typed, so a caller can tell an
                    // id typed alone from an id followed by '='.
                    parameterValueString = (hasEqualsSign ? pvsTemp : null);
                    return true;
                }
            }
            // Both outputs are cleared on every failure path.
            parameterMetadata = null;
            parameterValueString = null;
            return false;
        }

        /// <summary>
        /// Determines if a parameter is locked to another parameter
        /// </summary>
        public bool TryGetValueIsLockedToOtherParameter(string parameterId, out IParameterMetadata otherParameterMetadata)
        {
            IParameterMetadata pmd0;
            // A parameter is locked when its OverloadValue is wrapped in braces, and the text
            // inside names the other parameter, e.g. "{Start}" refers to "Start".
            if (TryGetParameterMetadata(parameterId, out pmd0) && pmd0.OverloadValue != null && pmd0.OverloadValue.StartsWith("{") && pmd0.OverloadValue.EndsWith("}"))
            {
                string id = pmd0.OverloadValue.Substring(1, pmd0.OverloadValue.Length - 2); // strip off the curly brackets
                IParameterMetadata pmd1;
                // The referenced id is looked up without alternative names. If no such parameter
                // exists, the method reports that the parameter is not locked.
                if (TryGetParameterMetadata(id, out pmd1))
                {
                    otherParameterMetadata = pmd1;
                    return true;
                }
            }
            otherParameterMetadata = null;
            return false;
        }

        /// <summary>
        /// Assumes a parameter value is being typed and so the parameter value string is expected to be empty.
        /// </summary>
        public bool TryParseUserParameterInput_Orig(string userString, out IParameterMetadata parameterMetadata, out string parameterValueString)
        {
            bool hasEqualsSign;
            string parameterIdString;
            // Unlike TryParseUserParameterInput, the value text is passed through as the splitter
            // produced it, whether or not '=' was present. On failure only parameterMetadata is
            // cleared.
            if (ParameterTextParser.SplitUserParameterInput(userString, out hasEqualsSign, out parameterIdString, out parameterValueString))
            {
                IParameterMetadata pm;
                if (TryGetParameterMetadata(parameterIdString, out pm, matchAlternativeNames: true))
                {
                    parameterMetadata = pm;
                    return true;
                }
            }
            parameterMetadata = null;
            return false;
        }

        public string GetAsyncOverridesServiceProviderName()
        {
            // The first Field-semantics parameter that names a service wins. When there is none,
            // the name of the default FieldOverridesLookupAsyncService enum member is returned.
            return Parameters
                       .Where(p => p.ParameterSemantics == ParameterSemanticsEnum.Field && p.AsyncOverridesServiceProviderName != null)
                       .Select(p => p.AsyncOverridesServiceProviderName)
                       .FirstOrDefault()
                   ?? SetProviderServices.FieldOverridesLookupAsyncService.ToString();
        }

        public IEnumerable<IParameterMetadata> GetMandatoryParameters()
        {
            // Deferred query, so it reflects Parameters as they are when enumerated.
            return Parameters.Where(p => p.IsMandatory);
        }

        public IEnumerable<IParameterMetadata> GetOptionalParameters()
        {
            return Parameters.Where(p => !p.IsMandatory);
        }

        public IEnumerable<IParameterMetadata> GetAbsentMandatoryParameters(IEnumerable<string> presentParameterIds)
        {
            // Present ids are matched with case-sensitive ==, and null or unknown ids are skipped.
            // For example, mandatory {A,B,C} with present ["A","x",null] leaves {B,C}. Except
            // matches by element equality, which works because both sides come from the same
            // Parameters list.
            IEnumerable<IParameterMetadata> pmds =
                presentParameterIds
                    .Where(pid => pid != null && Parameters.Any(p => p.Id == pid))
                    .Select(pid => Parameters.First(p => p.Id == pid));
            return GetMandatoryParameters().Except(pmds);
        }

        public IEnumerable<IParameterMetadata> GetAbsentOptionalParameters(IEnumerable<string> presentParameterIds)
        {
            // Same matching as GetAbsentMandatoryParameters, applied to the optional set.
            IEnumerable<IParameterMetadata> pmds =
                presentParameterIds.Where(pid => pid != null && Parameters.Any(p => p.Id == pid))
                    .Select(pid => Parameters.First(p => p.Id == pid));
            return GetOptionalParameters().Except(pmds);
        }

        public IEnumerable<IParameterMetadata> GetOverloadedParameters()
        {
            // A parameter counts as overloaded when its OverloadValue has any non-blank text,
            // including the "{OtherId}" lock form.
            return Parameters.Where(p => !string.IsNullOrWhiteSpace(p.OverloadValue));
        }

        public void ApplyPrototypes(Dictionary<string, IParameterMetadata> prototypeParameters)
        {
            // With an empty prototype dictionary nothing happens and a null list stays null. With
            // prototypes, a null list becomes an empty one. A null dictionary throws here.
            if (prototypeParameters.Any())
            {
                if (Parameters == null)
                {
                    Parameters = new List<IParameterMetadata>();
                }

                Parameters.ForEach(p => p.ApplyPrototypes(prototypeParameters));
            }
        }

        public void SetParent(IFunctionBuilderMetadata p)
        {
            Parent = p;
            if (Parameters != null)
            {
                // Parameters get this function as their parent, not the metadata root passed in.
                Parameters.ForEach(param => param.SetParent(this));
            }
        }

        public IEnumerable<IFunctionMetadata> ApplyOverloads()
        {
            if (Overloads != null)
            {
                // Each overload produces a fresh clone of this instance. The filter checks the
                // clone's ApiRegistryId after the overload is applied, so an overload's own
                // registry id decides whether it is enabled. The query is deferred, so each
                // enumeration builds new clones.
                return
                    Overloads.Select(CreateOverloadedFunctionMetadata)
                        .Where(fi => ApiRegistrySettings.IsFuncEnabled(fi.ApiRegistryId));
            }
            // No overload definitions yield an empty sequence rather than null.
            return new FunctionMetadata[0];
        }

        /// <summary>
        /// Determines if there are any problems with parameter values passed to a blp function, and if so
        /// it places entries in the error collections of the appropriate elements of the passed functionData object.
        /// </summary>
        public void GetParameterErrors(IFunctionData functionData)
        {
            if (functionData == null)
            {
                throw new ArgumentNullException("functionData");
            }

            // A copy, so that override metadata can be appended below without altering Parameters.
            List<IParameterMetadata> parameterMetadatas = new List<IParameterMetadata>(Parameters);

            // Check for missing mandatory parameters

            var missingMandatoryParameters = GetMissingMandatoryParameters(functionData).ToList();
            // Only missing parameters that already have an entry in functionData get a
            // per-parameter error. Absent ones appear only in the summary message below.
            missingMandatoryParameters.Where(pm => functionData.Parameters.ContainsKey(pm))
                .Select(pm => new Tuple<IParameterMetadata, IParameterData>(pm, functionData.Parameters[pm]))
                .ToList()
                .ForEach(t => t.Item2.Errors.Add(new MetadataError
                {
                    ParameterId = t.Item1.Id,
                    ErrorReason = MetadataError.ErrorReasonEnum.MissingMandatoryParameter,
                    TestName = string.Format("The {0} parameter must have a value.", t.Item1.Id),
                }));

            // Omittable mandatory parameters become required once any optional parameter is
            // supplied, and they are flagged the same way.
            var missingMayBeOmittedMandatoryParameters = GetMissingMayBeOmittedMandatoryParameters(functionData).ToList();
            missingMayBeOmittedMandatoryParameters.Where(pm => functionData.Parameters.ContainsKey(pm))
                .Select(pm => new Tuple<IParameterMetadata, IParameterData>(pm, functionData.Parameters[pm]))
                .ToList()
                .ForEach(t => t.Item2.Errors.Add(new MetadataError
                {
                    ParameterId = t.Item1.Id,
                    ErrorReason = MetadataError.ErrorReasonEnum.MissingMandatoryParameter,
                    TestName = string.Format("The {0} parameter must have a value.", t.Item1.Id),
                }));

            // Both lists feed one summary. For example, missing A and B gives "You must provide a
            // value for the following parameters:\n* A\n* B", while a single missing parameter
            // drops the "s".
            var missingMandatoryCount = missingMandatoryParameters.Count + missingMayBeOmittedMandatoryParameters.Count();
            if (missingMandatoryCount > 0)
            {
                var sb = new System.Text.StringBuilder();
                sb.AppendFormat("You must provide a value for the following parameter{0}:\n* ", missingMandatoryCount > 1 ? "s" : "");
                sb.Append(string.Join("\n* ", missingMandatoryParameters.Concat(missingMayBeOmittedMandatoryParameters).Select(pm => pm.Id)));
                functionData.Errors.Add(new MetadataError {ErrorReason = MetadataError.ErrorReasonEnum.MissingMandatoryParameter, TestName = sb.ToString()});
            }

            // Override metadata is added only for parameters that may have overrides and are
            // present in the data. The unknown-name check that follows compares supplied ids
            // case-insensitively against this extended list.
            if (functionData.Parameters.Count > 0)
            {
                // Check for issues with overloaded parameters
                parameterMetadatas.AddRange(
                    Parameters.Where(pm => pm.MayHaveOverrides && functionData.Parameters.ContainsKey(pm))
                        .SelectMany(pm => GetOverrideMetadata(pm, functionData.Parameters[pm].Values)));
            }

            // Check for unknown parameters being passed in
            functionData.Errors.AddRange(functionData.Parameters.Keys.Where(pn => parameterMetadatas.All(p => !p.Id.Equals(pn.Id, StringComparison.InvariantCultureIgnoreCase))).Select(pn => new MetadataError
            {
                ParameterId = pn.Id,
                ErrorReason = MetadataError.ErrorReasonEnum.UnknownParameterName,
                TestName = string.Format("Unknown parameter name: {0}", pn.Id),
            }));

            // Builds a separate data set keyed by every known parameter metadata. A parameter the
            // user did not supply gets a null value, so the acceptance and rejection checks see
            // the whole parameter set, including absent entries.
            IFunctionData parameterMetadataValues = new FunctionData();

            foreach (var pm in parameterMetadatas)
            {
                IParameterData parameterData;
                parameterMetadataValues.Parameters.Add(pm, functionData.Parameters.TryGetValue(pm, out parameterData) ? parameterData : null);
            }

            // The keys are snapshotted with ToList before each parameter runs its checks against
            // the full set. Those checks record their errors through the IParameterData objects
            // shared with functionData.
            parameterMetadataValues.Parameters.Keys.ToList().ForEach(pm => pm.GetAcceptanceAndRejectionErrors(parameterMetadataValues));
        }

        private IEnumerable<IParameterMetadata> GetMissingMandatoryParameters(IFunctionData functionData)
        {
            // A parameter is missing if no supplied key shares its id, or if its entry has no
            // value. Short-circuiting means the indexer is reached only when such a key exists.
            return Parameters.Where(
                pm => pm.IsMandatory && !pm.MayBeOmittedFromBbFunctionCall && (functionData.Parameters.Keys.All(pmd => pmd.Id != pm.Id) || (!functionData.Parameters[pm].Values.HasValue(true))));
        }

        private IEnumerable<IParameterMetadata> GetMissingMayBeOmittedMandatoryParameters(IFunctionData functionData)
        {
            // Omittable mandatory parameters are enforced only once at least one optional
            // parameter appears in the data. For example, supplying optional "Opt" makes an
            // omittable mandatory parameter required.
            if (Parameters.Any(pm => !pm.IsMandatory && functionData.Parameters.Keys.Any(pmd => pmd.Id == pm.Id)))
            {
                // An omittable mandatory parameter is missing if it is absent, or if its entry has
                // values but none counts as a value and no error is already recorded on it.
                return Parameters.Where(
                    pm =>
                        pm.IsMandatory && pm.MayBeOmittedFromBbFunctionCall
                        && (functionData.Parameters.Keys.All(pmd => pmd.Id != pm.Id) || (functionData.Parameters[pm].Values.Any() && !functionData.Parameters[pm].Values.HasValue(true) && !functionData.Parameters[pm].HasError)));
            }

            // With no optional parameter supplied, nothing is reported as missing.
            return new IParameterMetadata[0];
        }

        /// <summary>
        /// Gets the list of key descriptions for optional parameters
        /// </summary>
        public void GetOptionalParameterDisplayValues(List<KeyDescriptionTuple> displayTuples, IFunctionData functionData, FunctionFlavorEnum? functionFlavor = null, IFunctionMetadataCustomFilter functionMetadataCustomFilter = null)
        {
            // The current value acts as match text only when it is a string. Otherwise it is null
            // and no text filter applies.
            var matchString = functionData.CurrentParameterValue as string;

            // The chain keeps optional user parameters that pass the custom filter, match the text
            // in their id or short description, pass every visibility test, and suit the requested
            // flavor. Except then removes parameters already supplied, apart from one whose id
            // equals the match text, so an exactly typed name stays offered. Results are sorted by
            // Id.
            var q = Parameters
                        .Where(p => !p.IsMandatory && p.FbParameterType == FbParameterTypeEnum.BbUserParameter)
                        .Where(p => functionMetadataCustomFilter == null || functionMetadataCustomFilter.IsParameterAllowed(p, functionFlavor))
                        .Where(p => string.IsNullOrEmpty(matchString) || p.Id.Contains(matchString, StringComparison.InvariantCultureIgnoreCase) || (p.ShortDescription ?? string.Empty).Contains(matchString, StringComparison.InvariantCultureIgnoreCase))
                        .Where(p => p.VisibilityTests == null || !p.VisibilityTests.Any() || p.VisibilityTests.All(vt => vt.IsMatch(null, functionData)))
                        .Where(p => !functionFlavor.HasValue || p.FunctionFlavorVisibility == null || !p.FunctionFlavorVisibility.Any() || p.FunctionFlavorVisibility.Any(ffv => ffv == functionFlavor.Value))
                        .Except(functionData.Parameters.Keys.Where(pmd => string.IsNullOrWhiteSpace(matchString) || !string.Equals(pmd.Id, matchString, StringComparison.InvariantCultureIgnoreCase)))
                        .OrderBy(p => p.Id);

            // IsExactMatch flags the entry whose id equals the typed text, ignoring case.
            displayTuples.AddRange(q.Select(p => new KeyDescriptionTuple
            {
                Key = p.Id,
                Description = p.ShortDescription,
                IsExactMatch = string.Equals(p.Id, matchString, StringComparison.InvariantCultureIgnoreCase),
                BbHelpId = p.BbHelpId,
                BbHelpIds = p.BbHelpIds, // init to delegate to element's BbHelpIds
                BbHelpTooltip = string.Format("Help for the {0} parameter", p.DisplayName),
            }));
        }

        /// <summary>
        /// Returns a collection of TextRun's representing the prompt text to be shown to the user
        /// </summary>
        public IEnumerable<TextRun> GetPrompt(bool isFunctionIdSelected, bool isParameterSelected, string selectedParameterId)
        {
            // Builds "=Name(mandatory, ..., selected optional, [option...])". For example,
            // mandatory A and B with optional C selected give "=F(A, B, C, [option...])", with C
            // bold and underlined.
            var runs = new List<TextRun>();

            IParameterMetadata selectedPmd = null;
            if (isParameterSelected && !string.IsNullOrEmpty(selectedParameterId))
            {
                // Looked up without alternative names. An unknown id leaves selectedPmd null, so
                // nothing is highlighted.
                TryGetParameterMetadata(selectedParameterId, out selectedPmd);
            }

            runs.Add(new TextRun {Text = "="});
            var trFunction = new TextRun {Text = string.Format("{0}", DisplayName)};
            if (isFunctionIdSelected)
            {
                trFunction.Decorations = TextDecorationEnum.Bold | TextDecorationEnum.Underline;
            }
            runs.Add(trFunction);
            runs.Add(new TextRun {Text = "("});
            bool isFirst = true;
            // isFirst stays true until a parameter run is added. It decides whether a separator is
            // needed before later runs.
            foreach (var p in Parameters.Where(p => p.IsMandatory))
            {
                if (isFirst)
                {
                    isFirst = false;
                }
                else
                {
                    runs.Add(new TextRun {Text = ", "});
                }
                var tr = new TextRun {Text = string.Format("{0}", p.DisplayName)};
                // Highlighting uses reference identity with the looked-up metadata, not id
                // comparison.
                if (ReferenceEquals(p, selectedPmd))
                {
                    tr.Decorations |= TextDecorationEnum.Bold | TextDecorationEnum.Underline;
                }
                runs.Add(tr);
            }

            // A selected optional parameter is shown after the mandatory ones, always highlighted,
            // and it sets isFirst so the placeholder gets a separator.
            if (selectedPmd != null && !selectedPmd.IsMandatory)
            {
                if (!isFirst)
                {
                    runs.Add(new TextRun {Text = ", "});
                }
                runs.Add(new TextRun {Text = string.Format("{0}", selectedPmd.DisplayName), Decorations = TextDecorationEnum.Bold | TextDecorationEnum.Underline});
                isFirst = false;
            }

            // The "[option...]" placeholder appears only when the function has at least one
            // optional parameter.
            if (Parameters.Any(p => !p.IsMandatory))
            {
                if (!isFirst)
                {
                    runs.Add(new TextRun {Text = ", "});
                }
                var tr = new TextRun {Text = "[option...]", TextColorScheme = TextColorSchemeEnum.Alternate2};

                // A selected parameter with no id means the user is on the options slot, so the
                // placeholder is highlighted.
                if (isParameterSelected && selectedParameterId == null)
                {
                    tr.Decorations |= TextDecorationEnum.Bold | TextDecorationEnum.Underline;
                }

                runs.Add(tr);
            }

            runs.Add(new TextRun {Text = ")"});

            return runs.AsEnumerable();
        }

        public bool GetIsSaveEnabled(IFunctionData functionData)
        {
            if (functionData != null && functionData.Parameters != null)
            {
                // Saving is enabled when every mandatory, non-omittable parameter has an entry
                // with at least one non-blank string value, or any value at all if the parameter
                // may be empty. A function with no such parameters can always be saved, while null
                // data or null parameters never can.
                return Parameters.Where(p => p.IsMandatory && !p.MayBeOmittedFromBbFunctionCall)
                    .All(pmd =>
                    {
                        IParameterData pd;
                        return functionData.Parameters.TryGetValue(pmd, out pd)
                            && pd.Values.Any(pvd => !string.IsNullOrWhiteSpace(pvd.StringValue) || pmd.MayHaveEmptyValue);
                    });
            }
            return false;
        }

        protected void CloneFrom(FunctionMetadata other)
        {
            // The base class copies its own named-element fields.
            base.CloneFrom(other);

            // Overloads, OverloadsFunctionId, DoKeepOverloadFunctionName and Parent are not
            // copied, so a clone starts with no overloads and no parent.
            BbFunctionReturnType = other.BbFunctionReturnType;
            BbHelpId = other.BbHelpId;
            BbHelpIds = other.BbHelpIds;
            HintText = other.HintText;
            ApiRegistryId = other.ApiRegistryId;
            IsVisible = other.IsVisible;
            OptionalParameterProviderServiceName = other.OptionalParameterProviderServiceName;
            CustomFunctionMetadataFilterName = other.CustomFunctionMetadataFilterName;
            IsSupportsFunctionFlavor = other.IsSupportsFunctionFlavor;
            BbFunctionFlags = other.BbFunctionFlags;
            // The visibility array and help id dictionary are shared with the source, not copied.
            // Parameters, on the other hand, are cloned one by one.
            FunctionListVisibilities = other.FunctionListVisibilities;

            if (other.Parameters != null)
            {
                // Each parameter is cloned individually, so changes to a clone's parameters, such
                // as parameter overloads, do not reach the source.
                Parameters = new List<IParameterMetadata>(other.Parameters.Select(p => p.Clone() as IParameterMetadata));
            }
        }

        private IFunctionMetadata CreateOverloadedFunctionMetadata(IFunctionOverloadMetadata fomd)
        {
            var fmd = Clone() as FunctionMetadata; // it is important to clone from *this* not another version, as this is an instance specific version
            // Records the source Id before ApplyOverload replaces the clone's Id.
            fmd.OverloadsFunctionId = Id;
            fmd.ApplyOverload(fomd);
            return fmd;
        }

        private void ApplyOverload(IFunctionOverloadMetadata fomd)
        {
            // Id is always replaced. The text fields below change only when the overload gives
            // non-blank text, and the visibility array only when it is non-null, so blank overload
            // values keep the inherited ones.
            Id = fomd.Id;

            if (!string.IsNullOrWhiteSpace(fomd.BbHelpId))
            {
                BbHelpId = fomd.BbHelpId;
            }

            if (!string.IsNullOrWhiteSpace(fomd.DisplayName))
            {
                DisplayName = fomd.DisplayName;
            }

            if (!string.IsNullOrWhiteSpace(fomd.ShortDescription))
            {
                ShortDescription = fomd.ShortDescription;
            }

            if (!string.IsNullOrWhiteSpace(fomd.LongDescription))
            {
                LongDescription = fomd.LongDescription;
            }
            if (!string.IsNullOrWhiteSpace(fomd.ApiRegistryId))
            {
                ApiRegistryId = fomd.ApiRegistryId;
            }
            if (!string.IsNullOrWhiteSpace(fomd.HintText))
            {
                HintText = fomd.HintText;
            }
            if (fomd.FunctionListVisibilities != null)
            {
                FunctionListVisibilities = fomd.FunctionListVisibilities;
            }
            // Copied unconditionally, so an overload that leaves it false clears it.
            DoKeepOverloadFunctionName = fomd.DoKeepOverloadFunctionName;

            if (!string.IsNullOrWhiteSpace(fomd.OptionalParameterProviderServiceName))
            {
                OptionalParameterProviderServiceName = fomd.OptionalParameterProviderServiceName;
            }
            if (!string.IsNullOrWhiteSpace(fomd.CustomFunctionMetadataFilterName))
            {
                CustomFunctionMetadataFilterName = fomd.CustomFunctionMetadataFilterName;
            }

            if (fomd.ParameterOverloads != null)
            {
                // The join matches ids with case-sensitive equality. A parameter overload with no
                // matching parameter is ignored, and the changes land on this clone's own
                // parameter copies.
                fomd.ParameterOverloads
                    .Join(Parameters, pom => pom.Id, pm => pm.Id, (pom, pm) => new Tuple<IParameterOverloadMetadata, IParameterMetadata>(pom, pm))
                    .ToList()
                    .ForEach(tuple => tuple.Item2.ApplyOverload(tuple.Item1));
            }
        }

        private IEnumerable<IParameterMetadata> GetOverrideMetadata(IParameterMetadata parameterMetadata, IEnumerable<object> parameterValues)
        {
            return new List<IParameterMetadata>();
        }

        public object Clone()
        {
            // A new instance is filled by CloneFrom, giving parameter copies and shared visibility
            // and help-id data.
            var rv = new FunctionMetadata();
            rv.CloneFrom(this);
            return rv;
        }
    }
}
