/*
 * Newtonsoft.Json maps a board object with camelCase keys onto these properties: the incoming
 * supply, the incoming device, one cable and a list of rails.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenroFen.Models.DocumentDtos
{
    public class Board
    {
        [JsonProperty("incomingSupply")]
        public IncomingSupply IncomingSupply { get; set; }

        [JsonProperty("incomingDevice")]
        public IncomingDevice IncomingDevice { get; set; }

        [JsonProperty("cable")]
        public Cable Cable { get; set; }

        [JsonProperty("rails")]
        public List<Rail> Rails { get; set; }
    }
}
