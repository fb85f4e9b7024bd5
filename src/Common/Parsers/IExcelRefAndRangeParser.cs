namespace Talrotro.FunctionBuilder.Common.Parsers
{
    /// <summary>
    /// Recognises Excel cell and range references.
    /// </summary>
    public interface IExcelRefAndRangeParser
    {
        bool GetIsRefOrRange(string s);
    }
}
