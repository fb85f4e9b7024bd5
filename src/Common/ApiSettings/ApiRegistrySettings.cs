using System;
using System.Collections.Generic;

namespace Talrotro.FunctionBuilder.Common.ApiSettings
{
    /// <summary>
    /// Which API registry ids the host has switched on.
    /// </summary>
    public static class ApiRegistrySettings
    {
        /// <summary>
        /// The ids the host has enabled, ignoring case.
        /// </summary>
        public static ISet<string> EnabledIds { get; } = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// A blank id is always enabled; any other only when the host has enabled it.
        /// </summary>
        public static bool IsFuncEnabled(string apiRegistryId)
        {
            return string.IsNullOrWhiteSpace(apiRegistryId) || EnabledIds.Contains(apiRegistryId);
        }
    }
}
