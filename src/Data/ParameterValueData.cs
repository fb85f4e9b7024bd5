/*
 * Turns one raw object into a parameter value. It keeps the object and derives the string form
 * that the type of the parameter metadata dictates. The list overload of NewFrom maps each object
 * through the single-object overload. ExternalValue falls back to StringValue, and TryConvert
 * reads StringValue back as a typed value. Errors attached to the value feed ParameterData's error
 * collection.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;
using Talrotro.FunctionBuilder.Metadata.Elements;
using Talrotro.FunctionBuilder.Metadata.Elements.Interfaces;

#endregion

namespace Talrotro.FunctionBuilder.Metadata.Data
{
    public class ParameterValueData : IParameterValueData
    {
        #region Constructor(s)

        /// <summary>
        /// Returns null rather than an empty sequence when objectValues is empty. Any null element
        /// throws ArgumentNullException, and the list built so far is discarded.
        /// </summary>
        public static IEnumerable<IParameterValueData> NewFrom(IParameterMetadata parameterMetadata, IEnumerable<object> objectValues)
        {
            var rv = new List<IParameterValueData>();
            foreach (var objectValue in objectValues)
            {
                rv.Add(NewFrom(parameterMetadata, objectValue));
            }
            return rv.Any() ? rv.AsEnumerable() : null;
        }

        /// <summary>
        /// ObjectValue always keeps the original object, while StringValue is derived from it
        /// below.
        /// </summary>
        public static IParameterValueData NewFrom(IParameterMetadata parameterMetadata, object o)
        {
            if (o == null)
            {
                throw new ArgumentNullException("o");
            }

            var rv = new ParameterValueData { ObjectValue = o };
            // The cast in each case must match the runtime type of o, or an InvalidCastException
            // is thrown. For example, Number expects a boxed decimal; DecimalNumber takes any
            // boxed number that converts to decimal.
            switch (parameterMetadata.BbParameterDataType)
            {
                // Any object type is accepted here, since only ToString is called.
                case Talrotro.FunctionBuilder.Common.Enumerations.BbParameterDataTypeEnum.Integer:
                    rv.StringValue = o.ToString();
                    break;
                case Talrotro.FunctionBuilder.Common.Enumerations.BbParameterDataTypeEnum.String:
                    rv.StringValue = (string)o;
                    break;
                // Convert.ToDecimal turns a boxed int 5 into 5m, giving "5".
                case Talrotro.FunctionBuilder.Common.Enumerations.BbParameterDataTypeEnum.DecimalNumber:
                    rv.StringValue = Convert.ToDecimal(o).ToString();
                    break;
                // decimal.ToString with no format follows the current culture, so 1.5m gives "1,5"
                // where a comma is the decimal separator.
                case Talrotro.FunctionBuilder.Common.Enumerations.BbParameterDataTypeEnum.Number:
                    rv.StringValue = ((decimal)o).ToString();
                    break;
                // Strings pass through unchanged and unvalidated. A DateTime gives the current
                // culture's short date, so 3 July 2015 gives "7/3/2015" under en-US.
                case Talrotro.FunctionBuilder.Common.Enumerations.BbParameterDataTypeEnum.Date:
                    rv.StringValue = o is string ? (string)o : ((DateTime)o).ToShortDateString();
                    break;
                case Talrotro.FunctionBuilder.Common.Enumerations.BbParameterDataTypeEnum.Datetime:
                    // A fixed pattern with the invariant culture gives a culture-independent result,
                    // e.g. 2:05 PM on 3 July 2015 gives "07/03/2015 14:05:18".
                    rv.StringValue = ((DateTime)o).ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case Talrotro.FunctionBuilder.Common.Enumerations.BbParameterDataTypeEnum.Alphanumeric:
                    rv.StringValue = (string)o;
                    break;
                // Any data type without a case here throws, so a new enumeration member needs its
                // own case.
                default:
                    throw new ArgumentOutOfRangeException(string.Format("ParameterValueData NewFrom() parameterMetadata.BbParameterDataType = {0}",
                        parameterMetadata.BbParameterDataType));
            }
            return rv;
        }

        public ParameterValueData()
        {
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

        public string StringValue { get; set; }

        public bool IsValueLiteral { get; set; }

        public object ObjectValue { get; set; }

        /// <summary>
        /// Null means no external form was set, and the getter then falls back to StringValue.
        /// </summary>
        private string[] _externalValue = null;
        /// <summary>
        /// While unset, each get builds a new one-element array from the current StringValue, so
        /// writes into that array are lost. Setting null restores the fallback.
        /// </summary>
        public string[] ExternalValue
        {
            get { return _externalValue ?? new string[] { StringValue }; }
            set { _externalValue = value; }
        }

        public List<MetadataError> Errors { get; private set; }

        /// <summary>
        /// Only this value's own errors count, since a value has no nested data.
        /// </summary>
        public bool HasError { get { return Errors.Any(); } }
        #endregion Properties

        #region Method(s)

        #region IParameterValueData
        public void GetErrorsTo(List<MetadataError> list)
        {
            list.AddRange(Errors);
        }

        /// <summary>
        /// Converts StringValue to a string or bool T; any other T fails.
        /// </summary>
        public bool TryConvert<T>(out T val)
        {
            // The string case always succeeds and returns StringValue as is.
            if (typeof(T) == typeof(string))
            {
                val = (T)Convert.ChangeType(StringValue, typeof(T));
                return true;
            }

            bool parsed;
            if (typeof(T) == typeof(bool))
            {
                // Boolean.TryParse accepts "true" or "false" in any letter case, with surrounding
                // whitespace allowed. Input such as "1" or "yes" fails and falls through to
                // default(T) with false.
                if (Boolean.TryParse(StringValue, out parsed))
                {
                    val = (T)Convert.ChangeType(parsed, typeof(T));
                    return true;
                }
            }

            val = default(T);
            return false;
        }
        #endregion IParameterValueData
        #endregion Method(s)
    }
}
