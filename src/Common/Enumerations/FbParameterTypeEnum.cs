namespace Talrotro.FunctionBuilder.Common.Enumerations
{
    /// <summary>
    /// Whether a parameter is a fixed part of the function or one the user adds as an option.
    /// </summary>
    public enum FbParameterTypeEnum
    {
        FixedFunctionParameter,
        BbUserParameter
    }
}
