namespace Talrotro.FunctionBuilder.Metadata.BQL
{
    using Talrotro.FunctionBuilder.Common.Enumerations;

    /// <summary>
    /// Metadata about a BQL field
    /// </summary>
    public class BqlField
    {
        /// <summary>
        /// Backing variable for <see cref="Mnemonic"/>
        /// </summary>
        private string _mnemonic;

        /// <summary>
        /// Backing variable for <see cref="Description"/>
        /// </summary>
        private string _description;

        /// <summary>
        /// Gets or sets the BQL ID for this field
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the mnemonic for this field (optional)
        /// </summary>
        /// <remarks>Uses <see cref="Id"/> if not provided</remarks>
        public string Mnemonic 
        {
            // Falls back to Id whenever no mnemonic was set, including when null is set
            // explicitly.
            get { return this._mnemonic ?? this.Id; }
            set { this._mnemonic = value; }
        }

        /// <summary>
        /// Gets or sets the display description for this field
        /// </summary>
        /// <remarks>Uses <see cref="Id"/> if not provided</remarks>
        public string Description 
        {
            // Falls back to Id when the description is null; an empty string is kept as is.
            get { return this._description ?? this.Id;  }
            set { this._description = value; }
        }

        /// <summary>
        /// Gets or sets the data type used by this field
        /// </summary>
        public BqlFieldDataTypeEnum BqlFieldDataType { get; set; }

        /// <summary>
        /// Gets or sets the default parameter group to use for this field
        /// </summary>
        public int DefaultParamterGroup { get; set; }

        /// <summary>
        /// Gets or sets the column group (consisting of <see cref="PartitionFieldEnum"/>) that can be used in partitioning
        /// </summary>
        public int ColumnGroupId { get; set; }

        /// <summary>
        /// Gets or sets a list of semantic object aliases that represent this field
        /// </summary>
        public string[] Saos { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the field is restricted by the rest of the BQL statement (vs. being used to filter the result)
        /// </summary>
        public bool IsFilteredIn { get; set; }

        /// <summary>
        /// Gets or sets a collection of chain types that should be used with this field
        /// </summary>
        public ChainTypeEnum[] ChainTypes { get; set; } = new ChainTypeEnum[0];
    }
}
