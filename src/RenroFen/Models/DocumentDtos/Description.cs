/*
 * Carries a document's identifier, title, language code and client name, each bound to its
 * camelCase JSON key through Newtonsoft.Json attributes.
 */
using Newtonsoft.Json;

namespace RenroFen.Models.DocumentDtos
{
    public class Description
    {
        [JsonProperty("identifier")]
        public string Identifier { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("languageCode")]
        public string LanguageCode { get; set; }

        [JsonProperty("clientName")]
        public string ClientName { get; set; }
    }
}
