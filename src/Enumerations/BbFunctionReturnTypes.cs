using System;
using System.Xml.Serialization;
using Talrotro.FunctionBuilder.Metadata.Elements;
using Talrotro.FunctionBuilder.Common.Text;
using System.ComponentModel.Design;
using Talrotro.FunctionBuilder.Common.Enumerations;

namespace Talrotro.FunctionBuilder.Metadata.Enumerations
{
    /// <summary>
    /// Describes the general return type of a BQL function definition
    /// </summary>
    [Serializable()]
    [XmlType(Namespace = Elements.Namespace.TalrotroXmlNamespace)]
    public enum BbFunctionReturnTypes
    {
        /// <summary>
        /// This is the default value
        /// </summary>
        Single,
        /// <summary>
        /// Table marks a function returning a table rather than a single value.
        /// </summary>
        Table
    }
}
