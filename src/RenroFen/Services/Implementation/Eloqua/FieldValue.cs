/*
 * Holds one field entry as three strings, type, id and value, which Newtonsoft.Json maps to and
 * from lowercase JSON keys of the same names.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace RenroFen.Services.Implementation.Eloqua
{
    public class Fieldvalue
    {
        [JsonProperty("type")]
        public string Type { get; set; }
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
