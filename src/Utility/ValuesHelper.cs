/*
 * Returns true when any value object is non-null and, for a mandatory parameter, its text is not
 * blank. For [null, " "] that is false when mandatory and true otherwise, and a null sequence
 * gives false.
 */
using System.Collections.Generic;
using System.Linq;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;

namespace Talrotro.FunctionBuilder.Metadata.Utility
{
    public static class ValuesHelper
    {
        public static bool HasValue(this IEnumerable<IParameterValueData> parameterValues, bool isMandatory)
        {
            if (parameterValues != null)
            {
                return parameterValues
                    .Select(pv => pv.ObjectValue)
                    .ToList()
                    .Any(o => o != null && (!isMandatory || !string.IsNullOrWhiteSpace(o.ToString())));
            }
            return false;
        }
    }
}
