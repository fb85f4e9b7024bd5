using System;

namespace Talrotro.FunctionBuilder.Metadata.Tuples
{
    /// <summary>
    /// A key/value pair that XmlSerializer can write and read, since KeyValuePair's Key and Value
    /// are read-only.
    /// </summary>
    [Serializable]
    public class SerializableKeyValuePair<TKey, TValue>
    {
        public TKey Key { get; set; }
        public TValue Value { get; set; }
    }
}
