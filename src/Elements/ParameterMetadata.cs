using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Talrotro.FunctionBuilder.Common.Async;
using Talrotro.FunctionBuilder.Common.Enumerations;
using Talrotro.FunctionBuilder.Common.ExtensionMethods;
using Talrotro.FunctionBuilder.Common.Tuples;
using Talrotro.FunctionBuilder.Metadata.Data;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Enumerations;
using Talrotro.FunctionBuilder.Metadata.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Tuples;
using Talrotro.FunctionBuilder.Metadata.Utility;

namespace Talrotro.FunctionBuilder.Metadata.Elements
{
    /// <summary>
    /// Implements the meta data for each parameter of a specific function.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://schemas.example/functionbuilder")]
    public class ParameterMetadata : NamedElementBase, ICloneable, IParameterMetadata
    {
        /// <summary>
        /// The type of _value type.
        /// </summary>
        private Type _valueType;

        /// <summary>
        /// Initializes a new instance of the ParameterMetadata class.
        /// Creates a parameter element with a maximum value count of 1.
        /// </summary>
        public ParameterMetadata()
        {
            // Defaults that ApplyPrototypePrivate treats as "unset". Changing MaxValueCount here
            // changes which values a prototype may overwrite.
            MaxValueCount = 1;
            FbParameterType = FbParameterTypeEnum.FixedFunctionParameter;
        }

        /// <summary>
        /// Gets or sets the bb help id.
        /// </summary>
        [XmlElement]
        public string BbHelpId { get; set; }

        /// <summary>
        /// The per function flavor bb help ids for parameters that have a different bb help id for different function flavors.
        /// </summary>
        [XmlIgnore]
        public Dictionary<FunctionFlavorEnum, string> BbHelpIds { get; set; }

        /// <summary>
        /// Gets or sets the prototype parameter.
        /// </summary>
        [XmlIgnore]
        public string PrototypeParameterId { get; set; }

        /// <summary>
        /// Type of the value.
        /// </summary>
        [XmlIgnore]
        public Type ValueType
        {
            get { return _valueType; }
            set
            {
                _valueType = value;
                // Updating ValueTypeName here keeps both properties in step. The name setter in
                // turn resets _valueType, from the assembly-qualified name so that a type from
                // another assembly resolves.
                ValueTypeName = (_valueType ?? typeof(object)).AssemblyQualifiedName;
            }
        }

        /// <summary>
        /// Gets the type of the name of a parameter value type value. This type may be used to help validate overridden values.
        /// </summary>
        [XmlElement]
        public string ValueTypeName
        {
            // Reads always fall back to System.Object when no type is set, so serialized XML never
            // holds an empty type name.
            get { return (_valueType ?? typeof(object)).FullName; }
            // Type.GetType returns null for a name it cannot resolve, and the getter then reports
            // System.Object. A name that cannot be resolved is therefore lost on the next save.
            set { _valueType = Type.GetType(value ?? "System.object"); }
        }

        /// <summary>
        /// Gets or sets the value format string.
        /// </summary>
        [XmlElement]
        public string ValueFormatString { get; set; }

        /// <summary>
        /// Gets or sets the value display name.
        /// </summary>
        [XmlElement]
        public string ValueDisplayName { get; set; }

        /// <summary>
        /// Gets or sets the fb parameter type.
        /// </summary>
        [XmlElement]
        public FbParameterTypeEnum FbParameterType { get; set; }

        /// <summary>
        /// Gets or sets the semantic of the parameter.
        /// </summary>
        [XmlElement]
        public ParameterSemanticsEnum ParameterSemantics { get; set; }

        /// <summary>
        /// Gets or sets the type of the bb parameter.
        /// </summary>
        [XmlElement]
        public BbParameterDataTypeEnum BbParameterDataType { get; set; }

        /// <summary>
        /// Gets or sets the maximum number of parameter values, 0 for unbounded. Minimum number is MayBeOmittedFromBbFunctionCall ? 0 : 1.
        /// </summary>
        [XmlElement]
        public uint MaxValueCount { get; set; }

        /// <summary>
        /// Gets or sets the maximum length of each values.
        /// </summary>
        [XmlElement]
        public uint MaxStringValueLength { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this parameter is mandatory.
        /// </summary>
        [XmlElement]
        public bool IsMandatory { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this parameter is dynamic.
        /// </summary>
        [XmlElement]
        public bool IsDynamic { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this parameter may not be medally autocompleted.
        /// </summary>
        [XmlElement]
        public bool NoAutocomplete { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this parameter accepts arbitary values, not just values from the parameter set.
        /// </summary>
        [XmlElement]
        public bool IsUserEnteredValue { get; set; }

        /// <summary>
        /// Gets or sets how this parameter needs to be quoted when building a language call.
        /// </summary>
        [XmlElement]
        public QuoteModeEnum QuoteMode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this parameter may be omitted from a Talrotro function call.
        /// </summary>
        [XmlElement]
        public bool MayBeOmittedFromBbFunctionCall { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this parameter may have an empty value.
        /// </summary>
        [XmlElement]
        public bool MayHaveEmptyValue { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this parameter may have per parameter, or fixed, or dynamic overrides (including basket).
        /// </summary>
        [XmlElement]
        public bool MayHaveOverrides { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this parameter supports separate overrides per parameter value.
        /// </summary>
        [XmlElement]
        public bool IsPerValueOverrides { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether parameter supports a fixed override per function value, not per value.
        /// </summary>
        [XmlElement]
        public bool IsPerFunctionOverrides { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this parameter supports one or more placeholder values.
        /// </summary>
        [XmlElement]
        public bool IsSupportsPlaceholderValues { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether if this parameter's values should not be processed by the ValueParser.
        /// </summary>
        [XmlElement]
        public bool IsNoParseValue { get; set; }

        /// <summary>
        /// Gets or sets parameter sets to which this parameter belongs.
        /// </summary>
        [XmlArray]
        public List<string> ParameterSetIds { get; set; }

        /// <summary>
        /// Gets or sets the name of the async values service.
        /// </summary>
        [XmlElement]
        public string AsyncValuesServiceProviderName { get; set; }

        /// <summary>
        /// Gets or sets the async values service parameters.
        /// </summary>
        [XmlElement]
        public string AsyncValuesServiceParameters { get; set; }

        /// <summary>
        /// Gets or sets the name of the async overrides service.
        /// </summary>
        [XmlElement]
        public string AsyncOverridesServiceProviderName { get; set; }

        /// <summary>
        /// Gets or sets the name of an optional parameter provider service.
        /// </summary>
        [XmlElement]
        public string OptionalParameterProviderServiceName { get; set; }

        /// <summary>
        /// Gets or sets the name of the custom token processor.
        /// </summary>
        [XmlElement]
        public string CustomTokenProcessorName { get; set; }

        /// <summary>
        /// Gets or sets the name of the hint processor.
        /// </summary>
        [XmlElement]
        public string HintProcessorName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this parameter is fixed and should not receive user input.
        /// </summary>
        [XmlElement]
        public bool IsFixedValue { get; set; }

        /// <summary>
        /// Gets or sets the function flavors for which this parameter should be visible.
        /// </summary>
        [XmlArray]
        public FunctionFlavorEnum[] FunctionFlavorVisibility { get; set; }

        /// <summary>
        /// Gets or sets a list of per-value and per-function override tests.
        /// </summary>
        [XmlIgnore]
        public List<IParameterAcceptanceTest> AcceptanceTests { get; set; }

        /// <summary>
        /// Gets or sets a list of per-value and per-function override tests.
        /// </summary>
        [XmlIgnore]
        public List<IParameterRejectionTest> RejectionTests { get; set; }

        /// <summary>
        /// Gets or sets a list of per-value and per-function tests that determine if this parameter should be shown in the UI.
        /// </summary>
        [XmlIgnore]
        public List<IParameterAcceptanceTest> VisibilityTests { get; set; }

        /// <summary>
        /// Gets or sets the parent function.
        /// </summary>
        [XmlIgnore]
        public IFunctionMetadata Parent { get; set; }

        /// <summary>
        /// Gets or sets the overload value.
        /// </summary>
        public string OverloadValue { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this parameter may be nullable.
        /// </summary>
        [XmlElement]
        public bool IsValuesNullable { get; set; }

        #region XML Serialization Collections

        /// <summary>
        /// Gets or sets the serializable acceptance tests.
        /// </summary>
        /// <value>
        /// The serializable acceptance tests.
        /// </value>
        [XmlArray]
        public ParameterAcceptanceTest[] SerializableAcceptanceTests
        {
            get
            {
                // Only concrete ParameterAcceptanceTest instances are written to XML. Other
                // implementations of the interface are silently left out when saving.
                return AcceptanceTests?.OfType<ParameterAcceptanceTest>().ToArray();
            }
            set
            {
                AcceptanceTests =
                    value?.OfType<IParameterAcceptanceTest>().ToList();
            }
        }

        /// <summary>
        /// Gets or sets the serializable rejection tests.
        /// </summary>
        /// <value>
        /// The serializable rejection tests.
        /// </value>
        [XmlArray]
        public ParameterRejectionTest[] SerializableRejectionTests
        {
            get
            {
                // As with acceptance tests, only concrete ParameterRejectionTest instances are
                // written to XML.
                return RejectionTests?.OfType<ParameterRejectionTest>().ToArray();
            }
            set
            {
                RejectionTests =
                    value?.OfType<IParameterRejectionTest>().ToList();
            }
        }

        /// <summary>
        /// Gets or sets the serializable bb help ids.
        /// </summary>
        /// <value>
        /// The bb help ids as an array of serializable key/value pairs, since Dictionary is not
        /// XML-serializable.
        /// </value>
        [XmlArray]
        public SerializableKeyValuePair<FunctionFlavorEnum, string>[] SerializableBbHelpIds
        {
            get { return BbHelpIds?.Select(kvp => new SerializableKeyValuePair<FunctionFlavorEnum, string> { Key = kvp.Key, Value = kvp.Value }).ToArray(); }
            set
            {
                if (value != null)
                {
                    Dictionary<FunctionFlavorEnum, string> rv = new Dictionary<FunctionFlavorEnum, string>();

                    value.ForEach((kvp) =>
                    {
                        // Add throws on a repeated flavor key, so XML that lists the same flavor
                        // twice fails to load.
                        rv.Add(kvp.Key, kvp.Value);
                    });

                    BbHelpIds = rv;
                }
                else
                {
                    BbHelpIds = null;
                }
            }
        }

        #endregion

        /// <summary>
        /// Gets parameter value data given list of ids and string values.
        /// </summary>
        /// <param name="idAndStringValues">The id and string values.</param>
        /// <returns>Enumerable of value data.</returns>
        public IEnumerable<IParameterValueData> GetParameterValueData(IEnumerable<Tuple<Guid, string, bool>> idAndStringValues)
        {
            // ObjectValue receives the raw string. No conversion to ValueType is done here.
            return idAndStringValues.Select(idasv => new ParameterValueData { UniqueIdentifier = idasv.Item1, StringValue = idasv.Item2, ObjectValue = idasv.Item2, IsValueLiteral = idasv.Item3 });
        }

        /// <summary>
        /// Asynchronously gets display values given function data.
        /// </summary>
        /// <param name="functionData">The function data.</param>
        /// <returns></returns>
        public IAsyncResult BeginGetDisplayValues(IFunctionData functionData)
        {
            if (!string.IsNullOrWhiteSpace(AsyncValuesServiceProviderName))
            {
                IStandardSetProviderAsyncService ssp;
                // If the named service is not registered, this falls through to the test-based
                // values, so a bad provider name still gives a result.
                if (ServicesHelper.TryGetServiceProvider(AsyncValuesServiceProviderName, out ssp))
                {
                    return ssp.BeginGetValuesOfSet(functionData, GetAsyncValuesServiceParameters());
                }
            }

            List<KeyDescriptionTuple> displayTuples = new List<KeyDescriptionTuple>();

            GetDisplayValues(displayTuples, GetTestIds(), functionData);

            // Test-based values are computed synchronously and wrapped as a completed result.
            // EndGetDisplayValues recognises this wrapper type.
            return GenericAsyncResult<IEnumerable<KeyDescriptionTuple>>.CreateImmediateResult(functionData, displayTuples);
        }

        /// <summary>
        /// Asynchronously gets display values given function data.
        /// </summary>
        /// <param name="result">The result of a previous call to BeginGetDisplayValues.</param>
        /// <returns></returns>
        public IEnumerable<KeyDescriptionTuple> EndGetDisplayValues(IAsyncResult result)
        {
            // A completed wrapper is unwrapped directly. Any other result is handed back to the
            // provider that began it, provided the provider can still be found.
            GenericAsyncResult<IEnumerable<KeyDescriptionTuple>> gar = result as GenericAsyncResult<IEnumerable<KeyDescriptionTuple>>;
            if (gar != null)
            {
                return gar.Result;
            }

            if (!string.IsNullOrWhiteSpace(AsyncValuesServiceProviderName))
            {
                IStandardSetProviderAsyncService ssp;
                if (ServicesHelper.TryGetServiceProvider(AsyncValuesServiceProviderName, out ssp))
                {
                    return ssp.EndGetValuesOfSet(result);
                }
            }

            // If neither the wrapper nor the provider applies, an empty set is returned rather
            // than an exception being thrown.
            return new KeyDescriptionTuple[0];
        }

        /// <summary>
        /// Gets the display values given function data with a task.
        /// </summary>
        /// <param name="functionData">The function data.</param>
        /// <returns>IEnumerable of KeyDescriptionTuples.</returns>
        public Task<IEnumerable<KeyDescriptionTuple>> GetDisplayValues(IFunctionData functionData)
        {
            if (!string.IsNullOrWhiteSpace(AsyncValuesServiceProviderName))
            {
                ISetProviderTaskService<string> ssp;
                // This looks up a different interface from BeginGetDisplayValues. The same
                // provider name must implement ISetProviderTaskService<string>, and
                // GetAsyncValuesServiceParameters is not passed to it.
                if (ServicesHelper.TryGetServiceProvider(AsyncValuesServiceProviderName, out ssp))
                {
                    return ssp.GetValuesOfSet(functionData);
                }
            }

            // The fallback runs on a thread-pool task, so the tests' GetDisplayValues must
            // tolerate being called off the calling thread.
            return Task<IEnumerable<KeyDescriptionTuple>>.Factory.StartNew(() =>
            {
                List<KeyDescriptionTuple> displayTuples = new List<KeyDescriptionTuple>();

                GetDisplayValues(displayTuples, GetTestIds(), functionData);

                return displayTuples.AsEnumerable();
            });
        }

        /// <summary>
        /// Gets display values, synchronously.
        /// </summary>
        /// <param name="displayTuples">The display key/value pairs. Out parameter.</param>
        /// <param name="functionData">The function data.</param>
        public void GetDisplayValues(List<KeyDescriptionTuple> displayTuples, IFunctionData functionData)
        {
            GetDisplayValues(displayTuples, GetTestIds(), functionData);
        }

        /// <summary>
        /// Gets errors associated with the metadata structure such as invalid IDs, duplicate IDs, etc.
        /// </summary>
        /// <param name="errors">Any errors are appended to this list.</param>
        /// <param name="functionId">The function identifier.</param>
        /// <param name="parameterMetadatas">The parameter metadatas.</param>
        /// <param name="prototypeParameters">The prototype parameters.</param>
        public void GetSanityErrors(List<string> errors, string functionId, IEnumerable<IParameterMetadata> parameterMetadatas, Dictionary<string, IParameterMetadata> prototypeParameters)
        {
            List<string> testIds = new List<string>();

            // Note that this uses prototypeParameters.Keys, so it throws when the dictionary is
            // null even if PrototypeParameterId is set.
            if (!string.IsNullOrEmpty(PrototypeParameterId) && !prototypeParameters.Keys.Contains(PrototypeParameterId))
            {
                errors.Add(string.Format("Can't find prototype functionData {0}, for function {1},  functionData {2}", PrototypeParameterId, functionId, Id));
            }

            if (AcceptanceTests != null)
            {
                testIds.AddRange(AcceptanceTests.Select(t => t.Id));

                AcceptanceTests.ForEach((t) =>
                {
                    t.GetSanityErrors(errors, functionId, parameterMetadatas, Id);
                });
            }

            if (RejectionTests != null)
            {
                testIds.AddRange(RejectionTests.Select(t => t.Id));

                RejectionTests.ForEach((t) =>
                {
                    t.GetSanityErrors(errors, functionId, parameterMetadatas, Id);
                });
            }

            // Test Ids must be unique across the acceptance and rejection tests together, ignoring
            // case. For example, "Range" and "range" count as a duplicate.
            if (testIds.Distinct(StringComparer.InvariantCultureIgnoreCase).Count() != testIds.Count)
            {
                errors.Add(string.Format("Duplicate test id in function {0}, functionData {1}", functionId, Id));
            }
        }

        /// <summary>
        /// Gets errors from the processing of acceptance and rejection tests during the validation step of Combine.
        /// </summary>
        /// <param name="functionData">The function data.</param>
        /// <returns>Enumerable of MetadataErrors.</returns>
        public IEnumerable<MetadataError> GetAcceptanceAndRejectionErrors(IFunctionData functionData)
        {
            List<MetadataError> errors = new List<MetadataError>();

            IParameterData sourceParameter = functionData.Parameters[this];
            IParameterData sourceParameterValueList = null;

            if (sourceParameter != null)
            {
                sourceParameterValueList = new ParameterData(sourceParameter.Values);

                // Check valueCount; a MaxValueCount of 0 is unbounded.
                if (MaxValueCount > 0 && sourceParameterValueList.Values.Count > MaxValueCount)
                {
                    MetadataError error = new MetadataError
                    {
                        ParameterId = Id,
                        ErrorReason = MetadataError.ErrorReasonEnum.TooManyValues,
                        TestName = "Too many values"
                    };

                    errors.Add(error);
                    sourceParameter.Errors.Add(error);

                    return errors; // Too many values is a fatal error.
                }
            }

            // Tests run when the parameter is required in the call, or when the entered values
            // count as a value under ValuesHelper. An optional parameter left empty skips every
            // test, so an empty optional input produces no errors.
            if ((IsMandatory && !MayBeOmittedFromBbFunctionCall) ||
                 (sourceParameterValueList != null && ValuesHelper.HasValue(sourceParameterValueList.Values, MayBeOmittedFromBbFunctionCall)))
            {
                #region AcceptanceTests

                if (AcceptanceTests != null && AcceptanceTests.Any())
                {
                    // Each acceptance test that does not match adds one error. The list may be
                    // null here when the parameter has no data, and each test must handle that
                    // case.
                    List<MetadataError> failures = (from t in AcceptanceTests
                                                    where !t.IsMatch(sourceParameterValueList, functionData)
                                                    select new MetadataError
                                                    {
                                                        ParameterId = Id,
                                                        TestId = t.Id,
                                                        ErrorReason = MetadataError.ErrorReasonEnum.AcceptFail,
                                                        TestName = t.Name
                                                    }).ToList();

                    // Failures go to the parameter's errors when it has data, and to the
                    // function's errors otherwise, so the caller can find them in either place.
                    if (sourceParameter != null)
                        sourceParameter.Errors.AddRange(failures);
                    else
                        functionData.Errors.AddRange(failures);

                    errors.AddRange(failures);
                }

                #endregion

                #region RejectionTests

                // Rejection tests run only when no acceptance test failed. A value that fails
                // acceptance therefore reports AcceptFail errors only, never RejectFail ones as
                // well.
                if (errors.Count == 0 && RejectionTests != null && RejectionTests.Any())
                {
                    List<MetadataError> failures = (from t in RejectionTests
                                                    where t.IsMatch(sourceParameterValueList, functionData)
                                                    select new MetadataError
                                                    {
                                                        ParameterId = Id,
                                                        TestId = t.Id,
                                                        ErrorReason = MetadataError.ErrorReasonEnum.RejectFail,
                                                        TestName = t.Name
                                                    }).ToList();

                    if (sourceParameter != null)
                        sourceParameter.Errors.AddRange(failures);
                    else
                        functionData.Errors.AddRange(failures);

                    errors.AddRange(failures);
                }
                #endregion
            }

            return errors;
        }

        /// <summary>
        /// Returns whether the parameter is member of a parameter set.
        /// </summary>
        /// <param name="parameterSetId">The id of the parameter set.</param>
        /// <returns>bool.</returns>
        /// <exception cref="System.ArgumentException">parameterSetId may not be null or empty;parameterSetId</exception>
        public bool IsMemberOfParameterSet(string parameterSetId)
        {
            if (string.IsNullOrEmpty(parameterSetId))
                throw new ArgumentException("parameterSetId may not be null or empty", "parameterSetId");

            // The Id comparison is ordinal and case sensitive.
            return ParameterSetIds != null && ParameterSetIds.Any(psid => psid == parameterSetId);
        }

        /// <summary>
        /// Applies this parameter's prototype, if it is found among the given prototype parameters.
        /// </summary>
        /// <param name="prototypeParameters">IParameterMetadata prototype parameters.</param>
        public void ApplyPrototypes(Dictionary<string, IParameterMetadata> prototypeParameters)
        {
            // Nothing is applied when the prototype Id is empty, not found, or maps to null.
            // GetSanityErrors reports a prototype Id that is not found.
            if (!string.IsNullOrEmpty(PrototypeParameterId) && prototypeParameters.TryGetValue(PrototypeParameterId, out var prototype) && prototype != null)
            {
                ApplyPrototypePrivate(prototype);
            }
        }

        /// <summary>
        /// Sets the parent.
        /// </summary>
        /// <param name="p">The p.</param>
        public void SetParent(IFunctionMetadata p)
        {
            // Tests receive this parameter as their parent, so call this again after tests are
            // replaced or added.
            Parent = p;

            if (AcceptanceTests != null)
            {
                AcceptanceTests.ForEach(t => t.SetParent(this));
            }

            if (RejectionTests != null)
            {
                RejectionTests.ForEach(t => t.SetParent(this));
            }
        }

        /// <summary>
        /// Applies properties on top of this parameter based on a prototype parameter.
        /// </summary>
        /// <param name="prototypeParameterMetadata">The prototype parameter meta data.</param>
        public void ApplyPrototype(IParameterMetadata prototypeParameterMetadata)
        {
            ApplyPrototypePrivate(prototypeParameterMetadata);
        }

        /// <summary>
        /// Applies an overload on top of a parameter.
        /// </summary>
        /// <param name="pomd">The parameter overload meta data.</param>
        public void ApplyOverload(IParameterOverloadMetadata pomd)
        {
            if (!string.IsNullOrWhiteSpace(pomd.DisplayName))
                DisplayName = pomd.DisplayName;

            if (!string.IsNullOrWhiteSpace(pomd.ShortDescription))
                ShortDescription = pomd.ShortDescription;

            if (!string.IsNullOrWhiteSpace(pomd.LongDescription))
                LongDescription = pomd.LongDescription;

            if (!string.IsNullOrWhiteSpace(pomd.OptionalParameterProviderServiceName))
                OptionalParameterProviderServiceName = pomd.OptionalParameterProviderServiceName;

            if (!string.IsNullOrWhiteSpace(pomd.AsyncValuesServiceProviderName))
                AsyncValuesServiceProviderName = pomd.AsyncValuesServiceProviderName;

            if (pomd.ParameterValue != null)
                OverloadValue = pomd.ParameterValue;

            // A MaxValueCount of 0 in the overload means "keep current", so an overload cannot
            // make the parameter unbounded.
            if (pomd.MaxValueCount != 0)
                MaxValueCount = pomd.MaxValueCount;

            // The overload's acceptance tests replace the existing list instead of merging with
            // it, and they are not cloned.
            if (pomd.AcceptanceTests != null)
                AcceptanceTests = pomd.AcceptanceTests;

            // IsFixedValue is always copied from the overload, even when false.
            IsFixedValue = pomd.IsFixedValue;
        }

        /// <summary>
        /// Copies properties from another instance of this class to itself.
        /// </summary>
        /// <param name="other">The other.</param>
        protected void CloneFrom(ParameterMetadata other)
        {
            // Every property except Parent is copied.
            base.CloneFrom(other);

            BbHelpId = other.BbHelpId;
            BbHelpIds = other.BbHelpIds;
            ValueFormatString = other.ValueFormatString;
            ValueDisplayName = other.ValueDisplayName;
            FbParameterType = other.FbParameterType;
            IsDynamic = other.IsDynamic;
            NoAutocomplete = other.NoAutocomplete;
            IsUserEnteredValue = other.IsUserEnteredValue;
            MayHaveEmptyValue = other.MayHaveEmptyValue;
            IsPerFunctionOverrides = other.IsPerFunctionOverrides;
            IsNoParseValue = other.IsNoParseValue;
            AsyncValuesServiceParameters = other.AsyncValuesServiceParameters;
            OptionalParameterProviderServiceName = other.OptionalParameterProviderServiceName;
            CustomTokenProcessorName = other.CustomTokenProcessorName;
            HintProcessorName = other.HintProcessorName;
            IsFixedValue = other.IsFixedValue;
            OverloadValue = other.OverloadValue;
            IsValuesNullable = other.IsValuesNullable;
            PrototypeParameterId = other.PrototypeParameterId;
            ValueType = other.ValueType;
            BbParameterDataType = other.BbParameterDataType;
            // The array reference is shared with the source, not copied.
            FunctionFlavorVisibility = other.FunctionFlavorVisibility;

            ParameterSemantics = other.ParameterSemantics;
            MaxValueCount = other.MaxValueCount;
            MaxStringValueLength = other.MaxStringValueLength;
            IsMandatory = other.IsMandatory;
            MayBeOmittedFromBbFunctionCall = other.MayBeOmittedFromBbFunctionCall;
            MayHaveOverrides = other.MayHaveOverrides;
            QuoteMode = other.QuoteMode;
            IsSupportsPlaceholderValues = other.IsSupportsPlaceholderValues;
            IsPerValueOverrides = other.IsPerValueOverrides;
            AsyncValuesServiceProviderName = other.AsyncValuesServiceProviderName;
            AsyncOverridesServiceProviderName = other.AsyncOverridesServiceProviderName;

            if (other.ParameterSetIds != null)
            {
                ParameterSetIds = new List<string>(other.ParameterSetIds);
            }

            // Test lists are deep-copied via Clone, so the clone's tests can be changed on their
            // own. Parent links are not reset here, so SetParent must be called on the clone.
            if (other.AcceptanceTests != null)
            {
                AcceptanceTests =
                    new List<IParameterAcceptanceTest>(other.AcceptanceTests.Select(
                        at => at.Clone() as IParameterAcceptanceTest));
            }

            if (other.RejectionTests != null)
            {
                RejectionTests =
                    new List<IParameterRejectionTest>(other.RejectionTests.Select(
                        at => at.Clone() as IParameterRejectionTest));
            }

            if (other.VisibilityTests != null)
            {
                VisibilityTests =
                    new List<IParameterAcceptanceTest>(other.VisibilityTests.Select(
                        at => at.Clone() as IParameterAcceptanceTest));
            }
        }

        /// <summary>
        /// Applies properties on top of this parameter based on a prototype parameter.
        /// </summary>
        /// <param name="prototypeParameterMetadata">The prototype parameter meta data.</param>
        private void ApplyPrototypePrivate(IParameterMetadata prototypeParameterMetadata)
        {
            // Own values take precedence. Each field is filled from the prototype only while it is
            // blank, null or Unknown, so applying the same prototype twice gives the same result.
            if (string.IsNullOrWhiteSpace(_displayName))
                DisplayName = prototypeParameterMetadata.DisplayName;

            if (string.IsNullOrWhiteSpace(ShortDescription))
                ShortDescription = prototypeParameterMetadata.ShortDescription;

            if (string.IsNullOrWhiteSpace(_longDescription))
                LongDescription = prototypeParameterMetadata.LongDescription;

            // Alternative names are added to the existing ones without removing duplicates, so
            // each extra application of a prototype adds its names once more.
            if (prototypeParameterMetadata.AlternativeNames != null && prototypeParameterMetadata.AlternativeNames.Length > 0)
            {
                List<string> alternativeNames = new List<string>(AlternativeNames ?? new string[0]);

                alternativeNames.AddRange(prototypeParameterMetadata.AlternativeNames);
                AlternativeNames = alternativeNames.ToArray();
            }

            if (ValueType == null)
                ValueType = prototypeParameterMetadata.ValueType;

            if (ValueFormatString == null)
                ValueFormatString = prototypeParameterMetadata.ValueFormatString;

            if (ValueDisplayName == null)
                ValueDisplayName = prototypeParameterMetadata.ValueDisplayName;

            // This flag can only be switched on by the prototype. A true value here is never
            // cleared, and a prototype's false changes nothing.
            if (!IsUserEnteredValue)
                IsUserEnteredValue = prototypeParameterMetadata.IsUserEnteredValue;

            if (BbParameterDataType == BbParameterDataTypeEnum.Unknown)
                BbParameterDataType = prototypeParameterMetadata.BbParameterDataType;

            if (ParameterSemantics == ParameterSemanticsEnum.Unknown)
                ParameterSemantics = prototypeParameterMetadata.ParameterSemantics;

            if (QuoteMode == QuoteModeEnum.Unknown)
                QuoteMode = prototypeParameterMetadata.QuoteMode;

            // MaxValueCount 1 is the constructor default, so it is read as "not set" and taken
            // from the prototype. As a result, a parameter cannot keep an explicit 1 when its
            // prototype says otherwise. A value of 0 is kept as it stands.
            if (MaxValueCount == 1)
                MaxValueCount = prototypeParameterMetadata.MaxValueCount;

            if (MaxStringValueLength == 0)
                MaxStringValueLength = prototypeParameterMetadata.MaxStringValueLength;

            if (AsyncValuesServiceProviderName == null)
                AsyncValuesServiceProviderName = prototypeParameterMetadata.AsyncValuesServiceProviderName;

            if (AsyncOverridesServiceProviderName == null)
                AsyncOverridesServiceProviderName = prototypeParameterMetadata.AsyncOverridesServiceProviderName;

            if (CustomTokenProcessorName == null)
                CustomTokenProcessorName = prototypeParameterMetadata.CustomTokenProcessorName;

            if (HintProcessorName == null)
                HintProcessorName = prototypeParameterMetadata.HintProcessorName;

            // Overridable tests.
            if (prototypeParameterMetadata.AcceptanceTests != null &&
                prototypeParameterMetadata.AcceptanceTests.Any())
            {
                if (AcceptanceTests == null)
                    AcceptanceTests = new List<IParameterAcceptanceTest>();

                // Candidates are gathered into a list before any are added, so AcceptanceTests is
                // not changed while the All() check is still reading it.
                List<IParameterAcceptanceTest> tests =
                    (from pat in prototypeParameterMetadata.AcceptanceTests
                     where AcceptanceTests.All(at => at.Id != pat.Id)
                     select pat).ToList();

                tests.ForEach(pat => AcceptanceTests.Add((IParameterAcceptanceTest)pat.Clone()));
            }

            if (prototypeParameterMetadata.RejectionTests != null &&
                prototypeParameterMetadata.RejectionTests.Any())
            {
                if (RejectionTests == null)
                    RejectionTests = new List<IParameterRejectionTest>();

                List<IParameterRejectionTest> tests =
                    (from prt in prototypeParameterMetadata.RejectionTests
                     where RejectionTests.All(rt => rt.Id != prt.Id)
                     select prt).ToList();

                tests.ForEach(prt => RejectionTests.Add((IParameterRejectionTest)prt.Clone()));
            }
        }

        /// <summary>
        /// Gets the display values.
        /// </summary>
        /// <param name="displayTuples">The display tuples.</param>
        /// <param name="testIds">The test ids.</param>
        /// <param name="functionData">The function data.</param>
        private void GetDisplayValues(List<KeyDescriptionTuple> displayTuples, IEnumerable<string> testIds, IFunctionData functionData)
        {
            // Poor man's contains any.
            List<string> testIdList = testIds.ToList();

            if (AcceptanceTests != null)
            {
                List<IParameterAcceptanceTest> ats = AcceptanceTests.Where(at => testIdList.Contains(at.Id)).ToList();

                // Flavor filtering applies to acceptance tests only. Rejection tests contribute
                // display values for every flavor.
                if (functionData.FunctionMetadata.IsSupportsFunctionFlavor)
                {
                    ats = (from t in ats where t.MatchesFunctionFlavor(functionData.FunctionFlavor) select t).ToList();
                }

                if (ats.Any())
                {
                    ats.ToList().ForEach(at => at.GetDisplayValues(displayTuples, this, functionData));
                }
            }

            if (RejectionTests != null)
            {
                List<IParameterRejectionTest> rts = RejectionTests.Where(at => testIdList.Contains(at.Id)).ToList();

                if (rts.Any())
                {
                    rts.ToList().ForEach(at => at.GetDisplayValues(displayTuples, this, functionData));
                }
            }

            // When the cell already holds a value, the first entry marked as default is removed so
            // the current value is not offered again as a default. Only one default entry is
            // removed.
            if (functionData != null && !string.IsNullOrWhiteSpace(functionData.CurrentParameterValue as string))
            {
                if (displayTuples.Any(kdt => kdt.IsDefaultValue))
                {
                    displayTuples.Remove(displayTuples.First(kdt => kdt.IsDefaultValue));
                }
            }
        }

        /// <summary>
        /// Gets the test ids.
        /// </summary>
        /// <returns>IEnumerable of strings.</returns>
        private IEnumerable<string> GetTestIds()
        {
            List<string> testIdList = new List<string>();

            if (AcceptanceTests != null)
            {
                testIdList.AddRange(AcceptanceTests.Select(t => t.Id));
            }

            if (RejectionTests != null)
            {
                testIdList.AddRange(RejectionTests.Select(t => t.Id));
            }

            return testIdList.AsEnumerable();
        }

        /// <summary>
        /// Parses the AsyncValuesServiceParameters text into dictionary.
        /// </summary>
        /// <returns>Dictionary with service parameters names and values.</returns>
        private Dictionary<string, string> GetAsyncValuesServiceParameters()
        {
            Dictionary<string, string> rv = null;

            if (!string.IsNullOrWhiteSpace(AsyncValuesServiceParameters))
            {
                // Expected format: "name=value,name2=value2", where each part is trimmed. A part
                // without exactly one '=' is skipped, and a repeated name makes Add throw. If no
                // valid pair is found the result is null, not an empty dictionary.
                string[] parameters = AsyncValuesServiceParameters.Split(',');

                if (parameters.Length > 0)
                {
                    foreach (string s in parameters)
                    {
                        string[] nameValue = s.Split('=');

                        if (nameValue.Length == 2)
                        {
                            if (rv == null)
                                rv = new Dictionary<string, string>();

                            rv.Add(nameValue[0].Trim(), nameValue[1].Trim());
                        }
                    }
                }
            }

            return rv;
        }

        /// <summary>
        /// Splits the string parameter value at each space.
        /// </summary>
        /// <param name="s">String to split.</param>
        /// <returns>Returns the parts between the spaces.</returns>
        private string[] SplitStringParameterValue(string s)
        {
            return s.Split(' ');
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>Cloned instance.</returns>
        public object Clone()
        {
            ParameterMetadata rv = new ParameterMetadata();
            rv.CloneFrom(this);

            return rv;
        }
    }
}
