/*
 * Holds a cable's numeric id and its reference string, read from the JSON keys "id" and
 * "reference".
 */
using Newtonsoft.Json;

namespace RenroFen.Models.DocumentDtos
{
    public class Cable
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("reference")]
        public string Reference { get; set; }
    }
}
