namespace Talrotro.FunctionBuilder.Common.Errors
{
    /// <summary>
    /// An error as it is reported to the user.
    /// </summary>
    public class ErrorInfo
    {
        public string Reason { get; set; }
        public string Description { get; set; }
    }
}
