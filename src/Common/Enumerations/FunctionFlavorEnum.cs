namespace Talrotro.FunctionBuilder.Common.Enumerations
{
    /// <summary>
    /// The kind of data a call of a function returns.
    /// </summary>
    public enum FunctionFlavorEnum
    {
        Reference,
        Historical,
        Bulk
    }
}
