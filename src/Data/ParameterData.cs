/*
 * Holds the entered values for one parameter as a list of IParameterValueData, together with
 * errors found at the parameter level. HasError and GetErrorsTo combine those errors with the ones
 * each value holds, and FunctionData uses them when it gathers errors for the whole function.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Elements;

#endregion

namespace Talrotro.FunctionBuilder.Metadata.Data
{
    public class ParameterData : IParameterData
    {
        #region Constructor(s)

        /// <summary>
        /// Chains to the parameterless constructor so Values exists before AddRange; a null datas
        /// throws ArgumentNullException.
        /// </summary>
        public ParameterData(IEnumerable<IParameterValueData> datas)
            : this()
        {
            Values.AddRange(datas);
        }

        public ParameterData()
        {
            Values = new List<IParameterValueData>();
            Errors = new List<MetadataError>();
        }

        #endregion Constructor(s)

        #region Properties

        /// <summary>
        /// Unique identifier that the view can use to tie value controls back to this instance of IParameterValueData
        /// </summary>
        public Guid UniqueIdentifier
        {
            get;
            set;
        }

        public List<IParameterValueData> Values { get; set; }

        public List<MetadataError> Errors { get; private set; }

        /// <summary>
        /// True when the parameter has an error of its own or any of its values reports one.
        /// </summary>
        public bool HasError { get { return Errors.Any() || Values.Any(pvd => pvd.HasError); } }
        #endregion Properties

        #region Method(s)
        #region IParameterData

        /// <summary>
        /// Appends rather than replaces; parameter errors come before value errors in the caller's
        /// list.
        /// </summary>
        public void GetErrorsTo(List<MetadataError> list)
        {
            list.AddRange(Errors);
            Values.ForEach(pvd => pvd.GetErrorsTo(list));
        }

        /// <summary>
        /// Only the first value is read. This returns false both when the list is empty and when
        /// that value's StringValue is null.
        /// </summary>
        public bool TryGetStringValue(out string s)
        {
            if (Values.Any())
            {
                s = Values.First().StringValue;
                return s != null;
            }
            else
            {
                s = null; return false;
            }
        }
        #endregion IParameterData
        #endregion Method(s)
    }
}
