/*
 * Base JSON shape for a validity verdict: a state, the current and new versions, and free-text
 * reason and changelog.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace Com.Braroren.VersioningLibrary
{
    public class VersionValidity
    {
        [JsonProperty("validityState")]
        public ValidityState ValidityState { get; set; }

        /// <summary>
        /// Declares 0.0 as the default value, which the shared serializer settings leave out when
        /// writing and fill in when reading.
        /// </summary>
        [JsonProperty("currentVersion")]
        [DefaultValue(typeof(Version), "0.0")]
        public Version CurrentVersion { get; set; }

        [JsonProperty("newVersion")]
        [DefaultValue(typeof(Version), "0.0")]
        public Version NewVersion { get; set; }

        [JsonProperty("reason")]
        public string Reason { get; set; }

        [JsonProperty("changelog")]
        public string Changelog { get; set; }
    }
}
