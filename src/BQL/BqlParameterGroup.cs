namespace Talrotro.FunctionBuilder.Metadata.BQL
{
    /// <summary>
    /// Metadata about a BQL parameter group 
    /// </summary>
    public class BqlParameterGroup
    {
        /// <summary>
        /// Gets or sets the unique ID of this parameter group
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the name of this parameter group (optional)
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the param ids that are associated with this parameter group
        /// </summary>
        public int[] Parameters { get; set; }
    }
}
