/*
 * Declares one constraint on a parameter's values, tied to a parameter test through Parent, which
 * SetParent and UnSetParent manage. IsValueMatch checks a parameter's data, with function data
 * optional and null by default, and GetDisplayValues appends display tuples. ValueType is marked
 * XmlIgnore, with ValueTypeName as its XML form.
 */
using System;
using System.Collections.Generic;
using Talrotro.FunctionBuilder.Common.Tuples;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using System.Xml.Serialization;

namespace Talrotro.FunctionBuilder.Metadata.Elements.Interfaces
{
    public interface IParameterValueConstraintAbstract : ICloneable
    {
        [XmlIgnore()]
        Type ValueType { get; set; }
        [XmlElement()]
        string ValueTypeName { get; set; }
        [XmlIgnore()]
        IParameterTestBase Parent { get; set; }

        void SetParent(IParameterTestBase p);
        void UnSetParent();
        bool IsValueMatch(IParameterData valuesForThisParameter, IFunctionData functionData = null);
        void GetDisplayValues(List<KeyDescriptionTuple> displayTuples, string parameterName, IParameterMetadata parameterMetadata, IFunctionData functionData);
    }

}
