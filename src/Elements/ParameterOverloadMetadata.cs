/*
 * XML-serializable record for one overload of a parameter, built the same way as the function
 * overload record: each public property except Parent is marked as an XML element. Parent, the
 * link to the owning parameter metadata, is kept out of the XML and is not restored by
 * deserialization.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;

namespace Talrotro.FunctionBuilder.Metadata.Elements
{
    public class ParameterOverloadMetadata : IParameterOverloadMetadata 
    {
        [XmlElement]
        public string Id { get; set; }
        [XmlElement]
        public string DisplayName { get; set; }
        [XmlElement]
        public string ShortDescription { get; set; }
        [XmlElement]
        public string LongDescription { get; set; }
        [XmlElement]
        public string ParameterValue { get; set; }
        /// <summary>
        /// Unsigned, so a count read from XML can never be negative.
        /// </summary>
        [XmlElement]
        public uint MaxValueCount { get; set; }
        [XmlElement]
        public bool IsFixedValue { get; set; }
        [XmlElement]
        public List<IParameterAcceptanceTest> AcceptanceTests { get; set; }
        [XmlElement]
        public string OptionalParameterProviderServiceName { get; set; }
        [XmlElement]
        public string AsyncValuesServiceProviderName { get; set; }
        [XmlIgnore]
        public IParameterMetadata Parent { get; set; }
    }
}
