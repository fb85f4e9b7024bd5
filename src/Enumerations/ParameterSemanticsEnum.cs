using System.Xml.Serialization;
using Talrotro.FunctionBuilder.Metadata.Elements;

namespace Talrotro.FunctionBuilder.Metadata.Enumerations
{
    /// <summary>
    /// Indicates what type of values are allowed for a given function parameter
    /// </summary>
    public enum ParameterSemanticsEnum
    {
        /// <summary>
        /// This is the default value.  Use this when this parameter allows for custom data that is not any of the known types
        /// </summary>
        Unknown,
        /// <summary>
        /// This parameter will accept Talrotro security IDs
        /// </summary>
        Security,
        /// <summary>
        /// This parameter will accept Talrotro field IDs
        /// </summary>
        Field,
        /// <summary>
        /// This parameter will accept some other list of values that is not security/field
        /// </summary>
        ChainType,
        /// <summary>
        /// Marks no semantics; never matched by a lookup.
        /// </summary>
        Invalid
    }
}
