/*
 * Declares the per-parameter settings of a function overload: names, descriptions, a parameter
 * value, a value-count limit, a fixed-value flag, service names and acceptance tests.
 * IParameterMetadata.ApplyOverload takes one of these, and Parent has the overloaded parameter's
 * type. AcceptanceTests and Parent are marked XmlIgnore.
 */
using System.Collections.Generic;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using System.Xml.Serialization;
using Talrotro.FunctionBuilder.Common.Tuples;
using Talrotro.FunctionBuilder.Common.Enumerations;
using Talrotro.FunctionBuilder.Common;



namespace Talrotro.FunctionBuilder.Metadata.Elements.Interfaces
{
    public interface IParameterOverloadMetadata
    {
        [XmlElement()]
        string Id { get; set; }
        [XmlElement()]
        string DisplayName { get; set; }
        [XmlElement()]
        string ShortDescription { get; set; }
        [XmlElement()]
        string LongDescription { get; set; }
        [XmlElement()]
        string ParameterValue { get; set; }
        [XmlElement()]
        uint MaxValueCount { get; set; }
        [XmlElement()]
        bool IsFixedValue { get; set; }
        [XmlElement()]
        string OptionalParameterProviderServiceName { get; set; }
        [XmlElement()]
        string AsyncValuesServiceProviderName { get; set; }
        [XmlIgnore()]
        List<IParameterAcceptanceTest> AcceptanceTests { get; set; }
        [XmlIgnore()]
        IParameterMetadata Parent { get; set; }

    }
}
