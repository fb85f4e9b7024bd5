using System.Xml.Serialization;

namespace Talrotro.FunctionBuilder.Metadata.Data
{
    /// <summary>
    /// Used to hold a given value along with either a literal or control identity associated with it.
    /// </summary>
    public class ParamValueHolder
    {
        /// <summary>
        /// Sets or gets strongly typed value held
        /// </summary>
        public object ObjectValue { get; set; }

        /// <summary>
        /// Sets or gets flag indicating literal identity.  If false, then the identity is that of a control.
        /// </summary>
        public bool IsValueLiteral { get; set; }

        /// <summary>
        /// Initializes new instance
        /// </summary>
        public ParamValueHolder()
        { }
    }
}
