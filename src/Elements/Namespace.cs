/*
 * Holds the XML namespace string that serialized types, such as the function return-type
 * enumeration, give in their XmlType attribute.
 */
namespace Talrotro.FunctionBuilder.Metadata.Elements
{
    public static class Namespace
    {
        public const string TalrotroXmlNamespace = "http://schemas.example/functionbuilder";
    }
}
