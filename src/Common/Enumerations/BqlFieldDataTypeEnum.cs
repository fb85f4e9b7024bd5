namespace Talrotro.FunctionBuilder.Common.Enumerations
{
    /// <summary>
    /// The data type of a BQL field.
    /// </summary>
    public enum BqlFieldDataTypeEnum
    {
    }
}
