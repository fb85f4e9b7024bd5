namespace Talrotro.FunctionBuilder.Common.Enumerations
{
    /// <summary>
    /// A kind of chain that a BQL field may be used with.
    /// </summary>
    public enum ChainTypeEnum
    {
    }
}
