namespace Talrotro.FunctionBuilder.Metadata.BQL
{
    using System.Collections.Generic;
    using System.Linq;
    using Talrotro.FunctionBuilder.Common;
    using Talrotro.FunctionBuilder.Common.Enumerations;

    /// <summary>
    /// Metadata about BQL functions, fields, parameters, and parameter groups
    /// </summary>
    public class BqlMetadata
    {
        /// <summary>
        /// Backing variable for <see cref="Fields"/>
        /// </summary>
        private BqlField[] _fields;
        
        /// <summary>
        /// Backing variable for <see cref="ParameterGroups"/>
        /// </summary>
        private BqlParameterGroup[] _parameterGroups;
        
        /// <summary>
        /// Backing variable for <see cref="Parameters"/>
        /// </summary>
        private BqlParameter[] _parameters;
        
        /// <summary>
        /// Backing variable for <see cref="Functions"/>
        /// </summary>
        private BqlFunction[] _functions;

        /// <summary>
        /// Gets or sets the available BQL fields
        /// </summary>
        public IEnumerable<BqlField> Fields 
        {
            get { return _fields; }
            // Entries whose Id is null or blank, or exactly "ID", are dropped; a null value
            // throws.
            set { _fields = value.Where(f => !string.IsNullOrWhiteSpace(f.Id) && f.Id != "ID").ToArray(); }
        }

        /// <summary>
        /// Gets or sets the available BQL parameter groups
        /// </summary>
        public IEnumerable<BqlParameterGroup> ParameterGroups 
        {
            get { return _parameterGroups; }
            // Copies the sequence into an array so later changes to the source do not show
            // through; a null value throws.
            set { _parameterGroups = value.ToArray(); }
        }

        /// <summary>
        /// Gets or sets the available BQL parameters
        /// </summary>
        public IEnumerable<BqlParameter> Parameters 
        {
            get { return _parameters; }
            set { _parameters = value.ToArray(); }
        }

        /// <summary>
        /// Gets or sets the available BQL functions
        /// </summary>
        public IEnumerable<BqlFunction> Functions 
        {
            get { return _functions; }
            set { _functions = value.ToArray(); }
        }
    }
}
