/*
 * Declares a single check of whether a string is an external value reference.
 */
namespace Talrotro.FunctionBuilder.Metadata.Parsers
{
    public interface IExternalValueReferenceParser
    {
        bool GetIsExternalValueReference(string s);
    }
}
