using System;
using System.Collections.Generic;
using System.Linq;
using Talrotro.FunctionBuilder.Common.Enumerations;

namespace Talrotro.FunctionBuilder.Common.Tuples
{
    /// <summary>
    /// One entry of a list offered to the user: a key with its display text, description and help.
    /// </summary>
    public class KeyDescriptionTuple
    {
        public string Key { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public bool IsExactMatch { get; set; }
        public string BbHelpId { get; set; }
        public Dictionary<FunctionFlavorEnum, string> BbHelpIds { get; set; }
        public string BbHelpTooltip { get; set; }
        public bool IsNotFilterable { get; set; }
        public string AltValue { get; set; }
        public KeyDescriptionActionEnum Action { get; set; }
        public bool IsValueLiteral { get; set; }
        public bool IsDefaultValue { get; set; }

        /// <summary>
        /// A blank userString keeps every tuple in order. Otherwise the tuples whose Key starts with
        /// it come first, then those whose Key, DisplayName or Description contains it, ignoring case;
        /// the rest are left out.
        /// </summary>
        public static IEnumerable<KeyDescriptionTuple> GetMatchingTuplesWithKeyStartPreference(List<KeyDescriptionTuple> tuples, string userString)
        {
            if (string.IsNullOrWhiteSpace(userString))
            {
                return tuples;
            }

            Func<string, bool> contains = s => s != null && s.Contains(userString, StringComparison.InvariantCultureIgnoreCase);
            var keyStarts = tuples.Where(t => t.Key != null && t.Key.StartsWith(userString, StringComparison.InvariantCultureIgnoreCase)).ToList();
            return keyStarts.Concat(tuples.Except(keyStarts).Where(t => contains(t.Key) || contains(t.DisplayName) || contains(t.Description)));
        }
    }
}
