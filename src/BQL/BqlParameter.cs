namespace Talrotro.FunctionBuilder.Metadata.BQL
{
    /// <summary>
    /// Metadata about a BQL parameter
    /// </summary>
    public class BqlParameter
    {
        /// <summary>
        /// Gets or sets the unique ID of this parameter (is potentially overlapping with other parameters that have a different <see cref="ParameterType"/>)
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the name of this parameter
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// Gets or sets a flag indicating the visibility of this parameter (Hidden | ReadOnly | Writable )
        /// </summary>
        public string Visibility { get; set; }

        /// <summary>
        /// Gets or sets the value type of this parameter (0:char, 1:varchar, 4:datetime, 8:float, 12:integer, 16:numeric, 17:numeric DECIMAL, 18:decimal NUMERIC, 25:numeric BOOLEAN, 256:all values are NULL)
        /// </summary>
        public string ParameterValueType { get; set; }

        /// <summary>
        /// Gets or sets a list of aliases this parameter is referred to by (optional)
        /// </summary>
        public string[] Aliases { get; set; }
        
        /// <summary>
        /// Gets or sets a list of sample values that this parameter can have (optional)
        /// </summary>
        public string[] SampleValues { get; set; }

        /// <summary>
        /// Gets or sets a flag indicating whether this parameter is optional
        /// </summary>
        public bool Optional { get; set; }

        /// <summary>
        /// Gets or sets a human readable description for this parameter
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the parameter type this parameter has. Should be one of: Int, Double, String, Date, Enumeration
        /// </summary>
        public string ParameterType { get; set; }
        
        /// <summary>
        /// Gets or sets a flag indicating whether this parameter allows multiple instances
        /// </summary>
        public bool AllowsMultiple { get; set; }
    }
}
