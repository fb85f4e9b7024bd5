/*
 * Declares the shared shape of parameter tests: a test names its target by parameter id or
 * parameter set id and holds two lists of value constraints, one for the source and one for the
 * target. IsMatch checks a source parameter's data against the whole function data,
 * GetDefaultMatch returns a bool without any data, and GetSanityErrors appends metadata problems
 * as strings for a given function and parameter.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Talrotro.FunctionBuilder.Common.Tuples;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using Talrotro.FunctionBuilder.Common;


namespace Talrotro.FunctionBuilder.Metadata.Elements.Interfaces
{
    public interface IParameterTestBase
    {
        [XmlElement()]
        string Id { get; set; }
        [XmlElement()]
        string Name { get; set; }
        [XmlElement()]
        string TargetParameterId { get; set; }
        [XmlElement()]
        string TargetParameterSetId { get; set; }
        [XmlElement()]
        List<IParameterValueConstraintAbstract> SourceParameterValueConstraints { get; set; }
        [XmlElement()]
        List<IParameterValueConstraintAbstract> TargetParameterValueConstraints { get; set; }
        [XmlIgnore()]
        IParameterMetadata Parent { get; set; }

        void SetParent(IParameterMetadata p);
        void GetDisplayValues(List<KeyDescriptionTuple> displayTuples, IParameterMetadata parameterMetadata, IFunctionData functionData);
        bool GetDefaultMatch();
        bool IsMatch(IParameterData sourcePropertyValue, IFunctionData functionData);
        void GetSanityErrors(List<string> errors, string functionId, IEnumerable<IParameterMetadata> parameterMetadatas, string parameterId);
    }
}
