/*
 * Declares the description of one function parameter: value type and format, semantics, limits,
 * quoting, flags that govern presence and emptiness, service names for value lookups, and three
 * lists of tests. Its operations turn raw string values into IParameterValueData, produce display
 * values in three styles (Begin/End, list-filling and Task), check the metadata and the current
 * data for errors, and merge in a prototype or an overload.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Enumerations;
using System.Xml.Serialization;
using Talrotro.FunctionBuilder.Common.Tuples;
using Talrotro.FunctionBuilder.Common.Enumerations;
using Talrotro.FunctionBuilder.Common;
using Talrotro.FunctionBuilder.Common.Text;
using Talrotro.FunctionBuilder.Metadata.Interfaces;
using System.Threading.Tasks;
using Unity;
using Talrotro.FunctionBuilder.Metadata.Parsers;

namespace Talrotro.FunctionBuilder.Metadata.Elements.Interfaces
{
    public interface IParameterMetadata
    {
        [XmlElement()]
        string BbHelpId { get; set; }
        [XmlIgnore()]
        Dictionary<FunctionFlavorEnum, string> BbHelpIds { get; set; }
        [XmlIgnore()]
        string PrototypeParameterId { get; set; }
        /// <summary>
        /// XmlSerializer cannot write a System.Type, so ValueTypeName is the form marked for XML.
        /// </summary>
        [XmlIgnore()]
        Type ValueType { get; set; }
        [XmlElement()]
        string ValueTypeName { get; set; }
        [XmlElement()]
        string ValueFormatString { get; set; }
        [XmlElement()]
        string ValueDisplayName { get; set; }
        [XmlElement()]
        FbParameterTypeEnum FbParameterType { get; set; }
        [XmlElement()]
        ParameterSemanticsEnum ParameterSemantics { get; set; }
        [XmlElement()]
        BbParameterDataTypeEnum BbParameterDataType { get; set; }        
        /// <summary>
        /// Unsigned, so a negative count cannot be expressed; the same holds for
        /// MaxStringValueLength.
        /// </summary>
        [XmlElement()]
        uint MaxValueCount { get; set; }
        [XmlElement()]
        uint MaxStringValueLength { get; set; }
        [XmlElement()]
        bool IsMandatory { get; set; }
        [XmlElement()]
        bool IsDynamic { get; set; }
        [XmlElement()]
        bool NoAutocomplete { get; set; }
        [XmlElement()]
        bool IsUserEnteredValue { get; set; }
        [XmlElement()]
        QuoteModeEnum QuoteMode { get; set; }        
        [XmlElement()]
        bool MayBeOmittedFromBbFunctionCall { get; set; }
        [XmlElement()]
        bool MayHaveEmptyValue { get; set; }
        [XmlElement()]
        bool MayHaveOverrides { get; set; }
        [XmlElement()]
        bool IsPerValueOverrides { get; set; }
        [XmlElement()]
        bool IsSupportsPlaceholderValues { get; set; }
        [XmlArray()]
        List<String> ParameterSetIds { get; set; }
        [XmlElement()]
        string AsyncValuesServiceProviderName { get; set; }
        [XmlElement()]
        string AsyncValuesServiceParameters { get; set; }
        [XmlElement()]
        string AsyncOverridesServiceProviderName { get; set; }
        [XmlElement()]      
        string OptionalParameterProviderServiceName { get; set; }
        [XmlElement()]        
        string CustomTokenProcessorName { get; set; }
        [XmlElement()]        
        string HintProcessorName { get; set; }
        [XmlArray()]
        FunctionFlavorEnum[] FunctionFlavorVisibility { get; set; }
        /// <summary>
        /// All three test lists are marked XmlIgnore, and VisibilityTests reuses the acceptance
        /// test type.
        /// </summary>
        [XmlIgnore()]
        List<IParameterAcceptanceTest> AcceptanceTests { get; set; }
        [XmlIgnore()]
        List<IParameterRejectionTest> RejectionTests { get; set; }
        [XmlIgnore()]
        List<IParameterAcceptanceTest> VisibilityTests { get; set; }
        [XmlElement()]
        bool IsFixedValue { get; set; }
        [XmlIgnore()]
        IFunctionMetadata Parent { get; set; }
        string OverloadValue { get; set; }
        [XmlElement()]
        string Id { get; set; }
        [XmlElement()]
        string[] AlternativeNames { get; set; }
        [XmlElement()]
        string DisplayName { get; set; }
        [XmlIgnore()]
        string ShortDescription { get; set; }
        [XmlElement()]
        System.Xml.XmlNode[] ShortDescriptionXmlText { get; set; }
        [XmlIgnore()]
        string LongDescription { get; set; }
        [XmlElement()]
        System.Xml.XmlNode[] LongDescriptionXmlText { get; set; }
        [XmlElement()]
        bool IsValuesNullable { get; set; }


        /// <summary>
        /// Each input tuple carries a Guid, a string and a bool, whose types line up with
        /// IParameterValueData's UniqueIdentifier, StringValue and IsValueLiteral.
        /// </summary>
        IEnumerable<IParameterValueData> GetParameterValueData(IEnumerable<Tuple<System.Guid, string, bool>> idAndStringValues);
        /// <summary>
        /// Asynchronous programming model pair: the IAsyncResult from BeginGetDisplayValues is what
        /// EndGetDisplayValues takes to collect the tuples.
        /// </summary>
        IAsyncResult BeginGetDisplayValues(IFunctionData functionData);
        IEnumerable<KeyDescriptionTuple> EndGetDisplayValues(IAsyncResult result);
        /// <summary>
        /// Two overloads share this name: one appends into a caller's list, the other returns a
        /// Task of tuples.
        /// </summary>
        void GetDisplayValues(List<KeyDescriptionTuple> displayTuples, IFunctionData functionData);
        Task<IEnumerable<KeyDescriptionTuple>> GetDisplayValues(IFunctionData functionData);
        /// <summary>
        /// Receives the sibling parameters and the prototypes so checks can span parameters; errors
        /// are appended as strings.
        /// </summary>
        void GetSanityErrors(List<string> errors, string functionId, IEnumerable<IParameterMetadata> parameterMetadatas, Dictionary<string, IParameterMetadata> prototypeParameters);
        IEnumerable<MetadataError> GetAcceptanceAndRejectionErrors(IFunctionData functionData);
        bool IsMemberOfParameterSet(string parameterSetId);
        void ApplyPrototypes(Dictionary<string, IParameterMetadata> prototypeParameters);
        void SetParent(IFunctionMetadata p);
        void ApplyPrototype(IParameterMetadata prototypeParameterMetadata);
        void ApplyOverload(IParameterOverloadMetadata pomd);
        /// <summary>
        /// Returns object, so callers must cast the copy.
        /// </summary>
        object Clone();
        bool GetIsExactNameMatch(string matchString);
        bool GetIsInexactNameMatch(string matchString);

    }
}
