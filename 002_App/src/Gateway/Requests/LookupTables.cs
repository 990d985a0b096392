/*
 * Holds two static string-to-integer maps shared process-wide; both start null.
 */
using System.Collections.Generic;

namespace Gateway.Requests {
    internal class LookupTables {
        internal static Dictionary<string, int> CodeIndexes;
        internal static Dictionary<string, int> CodeOrdinals;
    }
}
