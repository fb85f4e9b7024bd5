/*
 * Splits user input of the form id=value into a candidate parameter id and value, cutting at the
 * first '=' only. The two methods differ in what they reject: the first accepts any non-blank
 * text, while the second requires an id free of whitespace and control characters.
 */
using System;
using System.Linq;
using Talrotro.FunctionBuilder.Common.ExtensionMethods;

namespace Talrotro.FunctionBuilder.Metadata.Parsers
{
    public static class ParameterTextParser
    {
        public static bool SplitUserParameterInput(string userString, out bool hasDelimiter, out string putativeParameterId, out string putativeParameterValue)
        {
            hasDelimiter = false;
            putativeParameterId = null;
            putativeParameterValue = null;

            if (null == userString)
            {
                return false;
            }

            var s = userString.Trim();

            if (s.Length <= 0)
            {
                return false;
            }

            // " a = b = c " gives id "a" and value "b = c", "=x" gives id "" and value "x", and
            // "a=" gives value "". Text without '=' becomes the id, with a null value.
            if (s.Contains("="))
            {
                hasDelimiter = true;
                var v = s.Split(new[] { '=' }, 2);
                if (v.Length > 0)
                {
                    putativeParameterId = v[0].Trim();
                    putativeParameterValue = (v.Length > 1) ? v[1].Trim() : null;
                }
            }
            if (null == putativeParameterId)
            {
                putativeParameterId = s;
            }
            return true;
        }

        public static bool SplitUserParameterInputNew(string userString, out string putativeParameterId,
            out string putativeParameterValue)
        {
            putativeParameterId = null;
            putativeParameterValue = null;

            if (userString.IsNullOrWhiteSpaceOrControls())
                return false;

            var equalsIndex = userString.IndexOf('=');
            // A leading '=' at index 0 is not treated as a delimiter, so "=x" becomes the whole id
            // with a null value. "my id=3" fails because the id contains a space.
            var parameterId = (equalsIndex > 0 ? userString.Substring(0, equalsIndex) : userString).Trim();
            if (parameterId.IsNullOrWhiteSpaceOrControls())
                return false;

            if (parameterId.ToCharArray().All(c => !char.IsWhiteSpace(c) && !char.IsControl(c)))
            {
                putativeParameterId = parameterId;
                if(equalsIndex > 0)
                    putativeParameterValue = userString.Substring(equalsIndex + 1, userString.Length - equalsIndex - 1).Trim();
                return true;
            }

            return false;
        }
    }
}
