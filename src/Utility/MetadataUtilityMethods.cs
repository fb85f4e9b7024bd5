/*
 * Helpers for metadata values: one pair tests whether a value is meaningfully set, and another
 * wraps a string in a CDATA node and reads it back. HasValue and NoValue give opposite answers for
 * every input the code checks.
 */
using System;
using System.Xml;

namespace Talrotro.FunctionBuilder.Metadata.Utility
{
    public static class MetadataUtilityMethods
    {
        public static bool HasValue<T>(T v)
        {
            if (v == null) return false;
            var s = v as string;
            if (s != null)
                return !string.IsNullOrEmpty(s);
            // Checks the runtime type, so a boxed int passed as object counts. Other types, such
            // as double, bool or uint, fall through and are treated as having no value.
            if (v is long || v is int || v is short || v is byte)
                return Convert.ToInt64(v) != 0;
            if (v is decimal)
                return Convert.ToDecimal(v) != 0M;
            if (v is DateTime)
                return Convert.ToDateTime(v) != new DateTime();
            return false;
        }

        public static bool NoValue<T>(T v)
        {
            if (v == null) return true;
            var s = v as string;
            if (s != null)
                return string.IsNullOrEmpty(s);
            if (v is long || v is int || v is short || v is byte)
                return Convert.ToInt64(v) == 0;
            if (v is decimal)
                return Convert.ToDecimal(v) == 0M;
            if (v is DateTime)
                return Convert.ToDateTime(v) == new DateTime();
            return true;
        }

        private static XmlDocument _dummyXmlDocument = new XmlDocument();

        public static XmlNode[] ToCDataSection(string s)
        {
            // The shared document serves only as a node factory; the new node belongs to it but is
            // not added to its tree.
            var cdata = _dummyXmlDocument.CreateCDataSection(s);
            return new XmlNode[] {cdata};
        }

        public static string FromCDataSection(XmlNode[] nodes)
        {
            if (nodes == null)
            {
                return null;
            }

            // A null array gives null and an empty array throws. Only the first node is read, and
            // it must be a CDATA section.
            if (nodes.Length < 1)
            {
                throw new ArgumentException(string.Format("FromCDataSection: invalid array length {0}", nodes.Length));
            }

            var cdata = nodes[0] as XmlCDataSection;
            if (cdata == null)
            {
                throw new ArgumentException(string.Format("FromCDataSection: invalid node type {0}", nodes[0].NodeType));
            }
            return cdata.InnerText;
        }
    }
}
