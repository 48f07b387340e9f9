/*
 * Shared Json.NET settings for the versioning payloads that leave out null members when writing
 * and treat declared default values specially in both directions.
 */
using Newtonsoft.Json;

namespace Com.Braroren.VersioningLibrary.DataTransfer
{
    public class VersioningSerializerSettings : JsonSerializerSettings
    {
        private static VersioningSerializerSettings _instance = null;

        public static VersioningSerializerSettings Instance
        {
            get
            {
                // Built once on first access and then reused for every later call.
                if (_instance == null)
                {
                    // IgnoreAndPopulate leaves out members equal to their [DefaultValue] when
                    // writing, and gives a member missing from the JSON that default when reading.
                    _instance = new VersioningSerializerSettings
                    {
                        DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate,
                        NullValueHandling = NullValueHandling.Ignore
                    };
                }

                return _instance;
            }
        }
    }
}
