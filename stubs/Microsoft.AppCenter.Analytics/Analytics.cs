// Stand-in for Microsoft.AppCenter.Analytics (not served here): events are recorded locally, nothing is sent.
using System.Collections.Generic;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null) =>
            LocalRecord.Add("Event", name, properties);
    }
}
