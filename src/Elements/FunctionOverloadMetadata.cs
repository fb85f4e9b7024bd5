/*
 * Plain XML-serializable record describing one function overload, with each public property except
 * Parent marked as an XML element. Parent is marked XmlIgnore, so the link back to the owning
 * function metadata is never written to the XML and stays null after deserialization until
 * something assigns it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Talrotro.FunctionBuilder.Common.Tuples;
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;

namespace Talrotro.FunctionBuilder.Metadata.Elements
{
    public class FunctionOverloadMetadata : IFunctionOverloadMetadata
    {
        [XmlElement]
        public string Id { get; set; }
        [XmlElement]
        public string BbHelpId { get; set; }
        [XmlElement]
        public string DisplayName { get; set; }
        [XmlElement]
        public string ShortDescription { get; set; }
        [XmlElement]
        public string LongDescription { get; set; }
        [XmlElement]
        public string ApiRegistryId { get; set; }
        [XmlElement]
        public string HintText { get; set; }
        [XmlElement]
        public FunctionListVisibility[] FunctionListVisibilities { get; set; }
        [XmlElement]
        public bool DoKeepOverloadFunctionName { get; set; }

        [XmlElement]
        public string OptionalParameterProviderServiceName { get; set; }
        [XmlElement]
        public string CustomFunctionMetadataFilterName { get; set; }
        [XmlElement]
        public List<IParameterOverloadMetadata> ParameterOverloads { get; set; }
        [XmlIgnore]
        public IFunctionMetadata Parent { get; set; }
    }
}
