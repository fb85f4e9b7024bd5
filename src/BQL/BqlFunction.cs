namespace Talrotro.FunctionBuilder.Metadata.BQL
{
    using Talrotro.FunctionBuilder.Common;
    using Talrotro.FunctionBuilder.Common.Enumerations;
    using NLog;

    /// <summary>
    /// BQL function metadata
    /// </summary>
    public class BqlFunction
    {
        /// <summary>
        /// Gets or sets the BQL ID of this function
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the description of this BQL function
        /// </summary>
        public string Description { get; set; }
    }
}
