/*
 * Holds the identity and descriptive text shared by named metadata elements: an Id with optional
 * alternative names, plus a display name and long description that fall back to the Id and short
 * description when unset. The descriptions reach XML as CDATA node arrays through companion
 * properties. Name matching compares the Id and alternative names ignoring case, either exactly or
 * by prefix.
 */
using Talrotro.FunctionBuilder.Common.Enumerations;
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Utility;
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace Talrotro.FunctionBuilder.Metadata.Elements
{
    [Serializable]
    [XmlType(Namespace = Namespace.TalrotroXmlNamespace)]
    public abstract class NamedElementBase
    {
        /// <summary>
        /// Backing fields keep only explicitly set values, so the getters can tell an unset value
        /// (null) from one that equals its fallback.
        /// </summary>
        protected string _longDescription;
        protected string _displayName;

        /// <summary>
        /// Element ID.
        /// </summary>
        [XmlElement]
        public string Id { get; set; }

        /// <summary>
        /// Alternative names to match on
        /// </summary>
        [XmlElement]
        public string[] AlternativeNames { get; set; }

        [XmlElement]
        public string DisplayName
        {
            get
            {
                // Falls back to Id when no display name was set, so an element with Id "Sum" and
                // no DisplayName shows "Sum".
                return _displayName ?? Id;
            }
            set
            {
                _displayName = value;
            }
        }

        /// <summary>
        /// Short description.
        /// </summary>
        [XmlIgnore]
        public string ShortDescription { get; set; }

        /// <summary>
        /// Short description.
        /// </summary>
        [XmlElement]
        public XmlNode[] ShortDescriptionXmlText
        {
            get
            {
                // The serializer reads descriptions through this property as XML nodes, and the
                // setter converts them back to plain text on deserialization.
                return MetadataUtilityMethods.ToCDataSection(ShortDescription);
            }
            set
            {
                ShortDescription = MetadataUtilityMethods.FromCDataSection(value);
            }
        }

        /// <summary>
        /// Long description.
        /// </summary>
        [XmlIgnore]
        public string LongDescription
        {
            get
            {
                return _longDescription ?? ShortDescription;
            }
            set
            {
                // Empty strings are stored as null so the getter falls back to ShortDescription
                // instead of returning empty text.
                _longDescription = string.IsNullOrEmpty(value) ? null : value;
            }
        }

        /// <summary>
        /// Long description.
        /// </summary>
        [XmlElement]
        public XmlNode[] LongDescriptionXmlText
        {
            get
            {
                // Reads the backing field rather than LongDescription, so a long description that
                // is only the short-description fallback is not written to XML.
                return MetadataUtilityMethods.ToCDataSection(_longDescription);
            }
            set
            {
                LongDescription = MetadataUtilityMethods.FromCDataSection(value);
            }
        }

        /// <summary>
        /// Help website URL.
        /// </summary>
        [XmlElement]
        public string HelpUrl { get; set; }

        /// <summary>
        /// Talrotro product-specific help ID (goes to F1 in Excel, help / F1 in Talrotro function names grid).
        /// </summary>
        [XmlElement]
        private string BbHelpId { get; set; }

        public bool GetIsExactNameMatch(string matchString)
        {
            if (matchString == null) 
            {
                throw new ArgumentNullException(nameof(matchString));
            }

            // Matches the Id or any alternative name ignoring case, so "sum" matches Id "SUM".
            return Id.Equals(matchString, StringComparison.InvariantCultureIgnoreCase) ||
                ((AlternativeNames != null) && AlternativeNames.Any(n => n.Equals(matchString, StringComparison.InvariantCultureIgnoreCase)));
        }

        /// <summary>
        /// Inexact matching on the start of the name
        /// </summary>
        /// <param name="matchString"></param>
        /// <returns>true when Id/alternatives start with matchString</returns>
        public bool GetIsInexactNameMatch(string matchString)
        {
            // Adds prefix matching to the exact check: "SU" matches Id "Sum" or an alternative
            // name "Summation". A null matchString throws ArgumentNullException from the exact
            // check first.
            return GetIsExactNameMatch(matchString) ||
                    Id.StartsWith(matchString, StringComparison.InvariantCultureIgnoreCase) ||
                    ((AlternativeNames != null) && AlternativeNames.Any(n => n.StartsWith(matchString, StringComparison.InvariantCultureIgnoreCase)));
        }

        protected virtual void CloneFrom(NamedElementBase other)
        {
            Id = other.Id;
            // Alternative names go into a new array so later edits to one element's array leave
            // the other's alone; when the source has none, this element keeps its existing array.
            if (other.AlternativeNames != null)
            {
                AlternativeNames = new string[other.AlternativeNames.Length];
                Array.Copy(other.AlternativeNames, AlternativeNames, other.AlternativeNames.Length);
            }
            // Reading through the getters copies fallbacks: a source with no display name passes
            // its Id, and one with no long description passes its short description, which the
            // clone then holds as explicit values.
            DisplayName = other.DisplayName;
            ShortDescription = other.ShortDescription;
            LongDescription = other.LongDescription;
            HelpUrl = other.HelpUrl;
        }

        /// <summary>
        /// Apply the information normally given in nested objects in the prototype
        /// </summary>
        /// <param name="prototypeNamedElementBase"></param>
        private void ApplyPrototype(NamedElementBase prototypeNamedElementBase)
        {
            // Only empty descriptions are filled from the prototype; text already set on this
            // element wins.
            if (string.IsNullOrEmpty(ShortDescription))
            {
                ShortDescription = prototypeNamedElementBase.ShortDescription;
            }

            if (string.IsNullOrEmpty(LongDescription))
            {
                LongDescription = prototypeNamedElementBase.LongDescription;
            }
        }
    }
}
