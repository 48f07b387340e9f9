/*
 * Pairs a document type string with the list of elements it includes, both bound to JSON keys by
 * Newtonsoft.Json.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenroFen.Models.DocumentDtos
{
    
    public class Documents
    {
        [JsonProperty("documentType")]
        public string DocumentType { get; set; }

        [JsonProperty("includedElements")]
        public List<IncludedElement> IncludedElements { get; set; }
    }
}
