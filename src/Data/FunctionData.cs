/*
 * Holds the values entered for one function as a dictionary from parameter metadata to
 * ParameterData, each holding a list of ParameterValueData, alongside errors found at the function
 * level. The NewFrom factories and InitializeFrom fill that dictionary from raw objects. String
 * keys are first resolved through the function metadata, then each object is converted by
 * ParameterValueData.NewFrom. Lookups by ParameterSemanticsEnum scan the keys in enumeration order
 * and take the first match, and GetSecurities and GetFields are built on those lookups. Error
 * state is gathered upward: HasError and GetAllErrors combine this object's Errors with what each
 * parameter data reports.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Elements;
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;

#endregion

namespace Talrotro.FunctionBuilder.Metadata.Data
{
    public class FunctionData : IFunctionData
    {
        #region Constructor(s)

        /// <summary>
        /// Resolves each string key through the string overload of InitializeFrom, which throws
        /// InvalidOperationException when a name has no metadata on this function.
        /// </summary>
        public static IFunctionData NewFrom(IFunctionMetadata functionMetadata, Dictionary<string, IEnumerable<object>> paramValuesDict)
        {
            var newResult = new FunctionData();
            newResult.InitializeFrom(functionMetadata, paramValuesDict);
            return newResult;
        }

        public static IFunctionData NewFrom(IFunctionMetadata functionMetadata, Dictionary<IParameterMetadata, IEnumerable<object>> paramValuesDict)
        {
            var newResult = new FunctionData();
            newResult.InitializeFrom(functionMetadata, paramValuesDict);
            return newResult;
        }

        /// <summary>
        /// The single value is wrapped as a one-element list, so a null parameterValue reaches
        /// ParameterValueData.NewFrom and throws ArgumentNullException.
        /// </summary>
        public static IFunctionData NewFrom(IFunctionMetadata functionMetadata, IParameterMetadata parameterMetadata, object parameterValue)
        {
            IFunctionData fd = new FunctionData();
            fd.InitializeFrom(functionMetadata, new Dictionary<IParameterMetadata, IEnumerable<object>>
            {
                {parameterMetadata, new []{parameterValue} },
            });
            return fd;
        }

        /// <summary>
        /// Both collections start empty so HasError, Clone, GetAllErrors and the lookups work on a
        /// fresh instance without null checks.
        /// </summary>
        public FunctionData()
        {
            Parameters = new Dictionary<IParameterMetadata, IParameterData>();
            Errors = new List<MetadataError>();
        }

        /// <summary>
        /// Chains to the parameterless constructor so Parameters exists before the adds; a null
        /// value list makes the ParameterData constructor's AddRange throw.
        /// </summary>
        public FunctionData(Dictionary<IParameterMetadata, IEnumerable<IParameterValueData>> values)
            : this()
        {
            values.Keys.ToList().ForEach(pmd =>
            {
                Parameters.Add(pmd, new ParameterData(values[pmd]));
            });
        }

        #endregion Constructor(s)

        #region Properties

        public Talrotro.FunctionBuilder.Common.Enumerations.HostingAppEnum HostingApp { get; set; }

        public Guid UniqueIdentifier { get; set; }

        public IFunctionMetadata FunctionMetadata { get; set; }

        public Dictionary<IParameterMetadata, IParameterData> Parameters { get; set; }

        public List<MetadataError> Errors { get; private set; }

        /// <summary>
        /// True when this object has an error of its own or any parameter data reports one,
        /// including errors held by its values.
        /// </summary>
        public bool HasError => (Errors.Any() || Parameters.Values.Any(pd => pd.HasError));

        public IParameterMetadata CurrentParameter { get; set; }

        public object CurrentParameterValue { get; set; }

        /// <summary>
        /// A null value stays null rather than becoming an empty string.
        /// </summary>
        public string CurrentParameterValueAsString
        {
            get
            {
                return CurrentParameterValue == null ? null : CurrentParameterValue.ToString();
            }
        }

        public Talrotro.FunctionBuilder.Common.Enumerations.FunctionFlavorEnum? FunctionFlavor { get; set; }
        #endregion Properties

        #region Method(s)

        #region IFunctionData

        /// <summary>
        /// Shallow copy: the error list and parameter dictionary are new containers, but the
        /// ParameterData objects inside are shared with the original, so editing one clone's
        /// parameter values changes the other.
        /// </summary>
        public FunctionData Clone()
        {
            return new FunctionData()
            {
                CurrentParameter = CurrentParameter,
                CurrentParameterValue = CurrentParameterValue,
                Errors = new List<MetadataError>(Errors),
                FunctionMetadata = FunctionMetadata,
                FunctionFlavor = FunctionFlavor,
                HostingApp = HostingApp,
                Parameters = new Dictionary<IParameterMetadata, IParameterData>(Parameters),
                UniqueIdentifier = UniqueIdentifier,
            };
        }

        /// <summary>
        /// All keys are translated before the other overload touches any state, so an unknown key
        /// throws while FunctionMetadata and Parameters are still unchanged. Two names resolving to
        /// the same metadata would make Add throw ArgumentException.
        /// </summary>
        public void InitializeFrom(IFunctionMetadata functionMetadata, Dictionary<string, IEnumerable<object>> paramValuesDict)
        {
            var transformedDictionary = new Dictionary<IParameterMetadata, IEnumerable<object>>();
            foreach (var paramKey in paramValuesDict.Keys)
            {
                IParameterMetadata parameterMetadata;
                if (functionMetadata.TryGetParameterMetadata(paramKey, out parameterMetadata, false))
                {
                    transformedDictionary.Add(parameterMetadata, paramValuesDict[paramKey]);
                }
                else
                {
                    throw new InvalidOperationException(string.Format("Can't get metadata for function {0}, parameter {1}", functionMetadata.Id, paramKey));
                }
            }

            InitializeFrom(functionMetadata, transformedDictionary);
        }

        /// <summary>
        /// Replaces the whole parameter set. An empty value list makes ParameterValueData.NewFrom
        /// return null, which the ParameterData constructor passes to AddRange, so that input
        /// throws ArgumentNullException after Parameters has already been cleared.
        /// </summary>
        public void InitializeFrom(IFunctionMetadata functionMetadata, Dictionary<IParameterMetadata, IEnumerable<object>> paramValuesDict)
        {
            FunctionMetadata = functionMetadata;

            Parameters.Clear();
            foreach (var metadata in paramValuesDict.Keys)
            {
                Parameters.Add(metadata, new ParameterData(ParameterValueData.NewFrom(metadata, paramValuesDict[metadata])));
            }
        }

        /// <summary>
        /// Invalid is never matched and gives null. For other semantics this returns the first key
        /// with matching semantics, or null when no key matches.
        /// </summary>
        public IParameterMetadata GetParameterMetadata(Talrotro.FunctionBuilder.Metadata.Enumerations.ParameterSemanticsEnum parameterSemantics)
        {
            if (parameterSemantics != Talrotro.FunctionBuilder.Metadata.Enumerations.ParameterSemanticsEnum.Invalid)
            {
                return Parameters.Keys.FirstOrDefault(pmd => pmd.ParameterSemantics == parameterSemantics);
            }
            return null;
        }

        /// <summary>
        /// Errors is copied first so the returned list can grow without touching this object's
        /// list; each parameter then appends its own errors followed by its values' errors.
        /// </summary>
        public IEnumerable<MetadataError> GetAllErrors()
        {
            var rv = new List<MetadataError>(Errors);
            Parameters.Keys.Select(pmd => Parameters[pmd]).ToList().ForEach(pd => pd.GetErrorsTo(rv));
            return rv;
        }

        /// <summary>
        /// Matches the identifiers of ParameterData objects, not of individual values; returns null
        /// when nothing matches.
        /// </summary>
        public IParameterData GetParameterData(Guid uniqueIdentifier)
        {
            return Parameters.Values.FirstOrDefault(p => p.UniqueIdentifier == uniqueIdentifier);
        }

        /// <summary>
        /// Flattens the values of every parameter and returns the first value whose identifier
        /// matches, or null.
        /// </summary>
        public IParameterValueData GetParameterValueData(Guid uniqueIdentifier)
        {
            return Parameters.Values.SelectMany(pd => pd.Values).FirstOrDefault(pv => pv.UniqueIdentifier == uniqueIdentifier);
        }

        /// <summary>
        /// Unlike GetParameterMetadata this has no special case for Invalid; it simply succeeds if
        /// some key carries that semantics.
        /// </summary>
        public bool TryGetParameterData(Talrotro.FunctionBuilder.Metadata.Enumerations.ParameterSemanticsEnum parameterSemantics, out IParameterData parameterData)
        {
            var parameterMetadata = Parameters.Keys.FirstOrDefault(pmd => pmd.ParameterSemantics == parameterSemantics);
            if (parameterMetadata != null)
            {
                parameterData = Parameters[parameterMetadata];
                return true;
            }
            parameterData = null;
            return false;
        }

        /// <summary>
        /// Also returns false when the matching parameter's Values list is null, in which case the
        /// out value is null too.
        /// </summary>
        public bool TryGetParameterValueData(Talrotro.FunctionBuilder.Metadata.Enumerations.ParameterSemanticsEnum parameterSemantics, out IEnumerable<IParameterValueData> parameterValueData)
        {
            var parameterMetadata = Parameters.Keys.FirstOrDefault(pmd => pmd.ParameterSemantics == parameterSemantics);
            if (parameterMetadata != null)
            {
                parameterValueData = Parameters[parameterMetadata].Values;
                return parameterValueData != null;
            }
            parameterValueData = null;
            return false;
        }

        /// <summary>
        /// Select is lazy, so StringValue is read only when the result is enumerated and later
        /// edits to the values show through.
        /// </summary>
        public bool TryGetParameterValue(Talrotro.FunctionBuilder.Metadata.Enumerations.ParameterSemanticsEnum parameterSemantics, out IEnumerable<string> parameterValue)
        {
            IEnumerable<IParameterValueData> parameterValueData;
            if (TryGetParameterValueData(parameterSemantics, out parameterValueData))
            {
                parameterValue = parameterValueData.Select(pvd => pvd.StringValue);
                return true;
            }
            else parameterValue = null; return false;
        }

        /// <summary>
        /// A missing security parameter gives an empty array instead of null, so callers can
        /// enumerate the result directly.
        /// </summary>
        public IEnumerable<string> GetSecurities()
        {
            IEnumerable<string> securities;
            if (!TryGetParameterValue(Talrotro.FunctionBuilder.Metadata.Enumerations.ParameterSemanticsEnum.Security, out securities))
            {
                return new string[] { };
            }
            return securities;
        }

        /// <summary>
        /// Same fallback as GetSecurities, applied to the Field semantics.
        /// </summary>
        public IEnumerable<string> GetFields()
        {
            IEnumerable<string> fields;
            if (!TryGetParameterValue(Talrotro.FunctionBuilder.Metadata.Enumerations.ParameterSemanticsEnum.Field, out fields))
            {
                return new string[] { };
            }
            return fields;
        }
        #endregion IFunctionData
        #endregion Method(s)
    }
}
