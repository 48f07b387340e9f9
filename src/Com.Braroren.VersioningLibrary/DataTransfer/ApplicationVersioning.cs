/*
 * Pairs an application validity with a data validity under the JSON keys shown; either property
 * may be left null.
 */
using Newtonsoft.Json;

namespace Com.Braroren.VersioningLibrary.DataTransfer
{
    public class ApplicationVersioning
    {
        [JsonProperty("applicationValidity")]
        public ApplicationValidity ApplicationValidity { get; set; }

        [JsonProperty("dataValidity")]
        public DataValidity DataValidity { get; set; }
    }
}
