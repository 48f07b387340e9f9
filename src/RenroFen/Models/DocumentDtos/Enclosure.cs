/*
 * Describes an enclosure's type, its module and row counts, its door, and two flags, each bound to
 * a JSON key by Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace RenroFen.Models.DocumentDtos
{
    public class Enclosure
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("modules")]
        public int Modules { get; set; }

        [JsonProperty("rows")]
        public int Rows { get; set; }

        [JsonProperty("door")]
        public string Door { get; set; }

        /// <summary>
        /// The JSON key "keyhole" fills this Is-prefixed boolean, and a missing key leaves it
        /// false.
        /// </summary>
        [JsonProperty("keyhole")]
        public bool IsKeyhole { get; set; }

        [JsonProperty("controlPanel")]
        public bool IsControlPanel { get; set; }
    }
}
