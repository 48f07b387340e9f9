/*
 * Records whether an element, named by its identifier, is included in a document, along with its
 * options, all bound to JSON keys by Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace RenroFen.Models.DocumentDtos
{
    public class IncludedElement
    {
        [JsonProperty("identifier")]
        public string Identifier { get; set; }

        [JsonProperty("included")]
        public bool Included { get; set; }

        [JsonProperty("options")]
        public Options Options { get; set; }
    }
}
