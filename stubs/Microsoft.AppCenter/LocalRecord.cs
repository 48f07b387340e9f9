// Stand-in for Microsoft.AppCenter (not served here): nothing is sent; analytics and crash reports are kept locally.
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Microsoft.AppCenter
{
    /// <summary>What the app would have sent to the service, one line each, also written to the trace.</summary>
    public static class LocalRecord
    {
        private static readonly List<string> _entries = new List<string>();

        public static IReadOnlyList<string> Entries
        {
            get
            {
                lock (_entries)
                {
                    return _entries.ToArray();
                }
            }
        }

        public static void Add(string kind, string text, IDictionary<string, string> properties)
        {
            var line = $"{kind}: {text}";
            if (properties != null && properties.Count > 0)
            {
                line += " {" + string.Join(", ", properties.Select(pair => $"{pair.Key}={pair.Value}")) + "}";
            }

            lock (_entries)
            {
                _entries.Add(line);
            }

            Trace.WriteLine(line, "AppCenter");
        }
    }
}
