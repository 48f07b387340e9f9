/*
 * Describes the incoming device: a numeric type, caliber, threshold and id, plus reference and
 * name strings, each filled from the JSON key in its attribute.
 */
using Newtonsoft.Json;

namespace RenroFen.Models.DocumentDtos
{
    public class IncomingDevice
    {
        [JsonProperty("type")]
        public int Type { get; set; }

        [JsonProperty("caliber")]
        public int Caliber { get; set; }

        [JsonProperty("threshold")]
        public int Threshold { get; set; }

        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("reference")]
        public string Reference { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
