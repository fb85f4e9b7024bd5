namespace Talrotro.FunctionBuilder.Common.Tuples
{
    /// <summary>
    /// Where a function is shown in function lists.
    /// </summary>
    public class FunctionListVisibility
    {
    }
}
