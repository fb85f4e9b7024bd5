/*
 * Declares one member of a set of allowed values of type T: a primary value with synonyms, a
 * RegexTestString, display text, an AltValue, an Action and hosting-app exclusions. IsValueMatch
 * tests a candidate of type T, and GetDisplayValue appends to a list of display tuples.
 * ISetProviderService returns collections of these members.
 */
using System;
using System.Collections.Generic;
using Talrotro.FunctionBuilder.Common.Tuples;
using System.Xml.Serialization;
using Talrotro.FunctionBuilder.Common.Enumerations;

namespace Talrotro.FunctionBuilder.Metadata.Elements.Interfaces
{
    public interface IParameterValueMember<T>
    {
        bool IsValueMatch(T v);
        void GetDisplayValue(List<KeyDescriptionTuple> displayTuples);
        [XmlElement()]
        T PrimaryValue { get; set; }
        [XmlElement()]
        List<T> SynonymValues { get; set; }
        [XmlElement()]
        string RegexTestString { get; set; }
        [XmlElement()]
        string DisplayName { get; set; }
        [XmlElement()]
        string ShortDescription { get; set; }
        [XmlElement()]
        string LongDescription { get; set; }
        [XmlElement()]
        String AltValue { get; set; }
        [XmlElement()]
        Talrotro.FunctionBuilder.Common.Tuples.KeyDescriptionActionEnum Action { get; set; }
        [XmlElement()]
        bool IsNotFilterable { get; set; }
        [XmlElement()]
        Talrotro.FunctionBuilder.Common.Enumerations.HostingAppEnum[] AppExclusions { get; set; }

        object Clone();
    }

}
