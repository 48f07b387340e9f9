// Stand-in for Microsoft.AppCenter.Crashes (not served here): errors are recorded locally, nothing is sent.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null) =>
            LocalRecord.Add("Error", $"{exception?.GetType().Name}: {exception?.Message}", properties);
    }
}
