/*
 * Declares the description of one function: return type, help ids, flags, visibility, its
 * parameter list and descriptions, plus the operations that expand and check that description.
 * Descriptions are marked for XML as XmlNode arrays, while their plain string forms are marked
 * XmlIgnore. SetParent links the tree, ApplyPrototypes receives shared prototype parameters keyed
 * by string, and ApplyOverloads returns further function metadata. At edit time the parameter,
 * error and prompt methods work from a caller's IFunctionData.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Talrotro.FunctionBuilder.Common;
using Talrotro.FunctionBuilder.Common.Enumerations;
using Talrotro.FunctionBuilder.Common.Tuples;
using Talrotro.FunctionBuilder.Common.Text;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Enumerations;
using Talrotro.FunctionBuilder.Metadata.Interfaces;
using System.Xml;

namespace Talrotro.FunctionBuilder.Metadata.Elements.Interfaces
{
    public interface IFunctionMetadata
    {
        #region Properties

        [XmlElement()]
        BbFunctionReturnTypes BbFunctionReturnType { get; set; }
        [XmlElement()]
        string BbHelpId { get; set; }
        /// <summary>
        /// Marked XmlIgnore, unlike the single BbHelpId, so this per-flavor map has no XML element
        /// of its own.
        /// </summary>
        [XmlIgnore()]
        Dictionary<FunctionFlavorEnum, string> BbHelpIds { get; set; }
        [XmlElement()]
        BbFunctionFlagsEnum BbFunctionFlags { get; set; }
        /// <summary>
        /// Marked XmlIgnore; each IFunctionOverloadMetadata declares its own XML elements and a
        /// Parent pointing back to this function.
        /// </summary>
        [XmlIgnore()]
        List<IFunctionOverloadMetadata> Overloads { get; set; }
        [XmlElement()]
        string OverloadsFunctionId { get; set; }
        [XmlElement()]
        bool DoKeepOverloadFunctionName { get; set; }
        [XmlElement()]
        string ApiRegistryId { get; set; }
        [XmlElement()]
        string HintText { get; set; }
        [XmlElement()]
        FunctionListVisibility[] FunctionListVisibilities { get; set; }
        [XmlElement()]
        bool IsVisible { get; set; }
        [XmlElement()]
        bool IsSupportsFunctionFlavor { get; set; }
        [XmlElement()]
        string OptionalParameterProviderServiceName { get; set; }
        /// <summary>
        /// The one list on this interface marked XmlArray; each IParameterMetadata in it has a
        /// Parent of this type.
        /// </summary>
        [XmlArray()]
        List<IParameterMetadata> Parameters { get; set; }
        [XmlIgnore()]
        IFunctionBuilderMetadata Parent { get; set; }
        [XmlElement()]
        string Id { get; set; }
        [XmlElement()]
        string[] AlternativeNames { get; set; }
        [XmlElement()]
        string DisplayName { get; set; }
        [XmlIgnore()]
        string ShortDescription { get; set; }
        /// <summary>
        /// The string form above is marked XmlIgnore, and this XmlNode array is the form marked as
        /// an XML element; the same pairing holds for LongDescription.
        /// </summary>
        [XmlElement()]
        System.Xml.XmlNode[] ShortDescriptionXmlText { get; set; }
        [XmlIgnore()]
        string LongDescription { get; set; }
        [XmlElement()]
        XmlNode[] LongDescriptionXmlText { get; set; }
        [XmlElement()]
        string HelpUrl { get; set; }
        [XmlElement()]
        string CustomFunctionMetadataFilterName { get; set; }


        #endregion

        #region Methods

        string GetBaseFunctionId();
        bool TryGetParameterMetadata(string parameterId, out IParameterMetadata parameterMetadata, bool matchAlternativeNames = false);
        /// <summary>
        /// Appends to a caller-supplied list rather than returning one, so a single list can gather
        /// errors across many calls.
        /// </summary>
        void GetSanityErrors(List<string> errors, Dictionary<string, IParameterMetadata> prototypeParameters);
        bool TryParseUserParameterInput(string userString, out IParameterMetadata parameterMetadata, out string parameterValueString);
        bool TryGetValueIsLockedToOtherParameter(string parameterId, out IParameterMetadata otherParameterMetadata);

        string GetAsyncOverridesServiceProviderName();
        IEnumerable<IParameterMetadata> GetMandatoryParameters();
        IEnumerable<IParameterMetadata> GetOptionalParameters();
        /// <summary>
        /// Both absent-parameter methods take the ids already present and yield the mandatory or
        /// optional parameters those ids do not include.
        /// </summary>
        IEnumerable<IParameterMetadata> GetAbsentMandatoryParameters(IEnumerable<string> presentParameterIds);
        IEnumerable<IParameterMetadata> GetAbsentOptionalParameters(IEnumerable<string> presentParameterIds);
        IEnumerable<IParameterMetadata> GetOverloadedParameters();
        void ApplyPrototypes(Dictionary<string, IParameterMetadata> prototypeParameters);
        void SetParent(IFunctionBuilderMetadata p);
        IEnumerable<IFunctionMetadata> ApplyOverloads();
        void GetParameterErrors(IFunctionData functionData);
        /// <summary>
        /// Appends display tuples to the given list; the flavor and the custom filter are optional
        /// and default to null.
        /// </summary>
        void GetOptionalParameterDisplayValues(List<KeyDescriptionTuple> displayTuples, IFunctionData functionData, FunctionFlavorEnum? functionFlavor = null, IFunctionMetadataCustomFilter functionMetadataCustomFilter = null);
        IEnumerable<TextRun> GetPrompt(bool isFunctionIdSelected, bool isParameterSelected, string selectedParameterId);
        object Clone();
        bool GetIsExactNameMatch(string matchString);
        bool GetIsInexactNameMatch(string matchString);
        bool GetIsSaveEnabled(IFunctionData functionData);

        #endregion
    }

}
