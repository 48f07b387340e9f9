/*
 * Maps the JSON keys wifi_version, wifi_sta_mac_addr and wifi_ap_mac_addr onto Pascal-case
 * properties through Newtonsoft.Json JsonProperty attributes.
 */
using Newtonsoft.Json;

namespace RenroFen.Results
{
    public class WifiPropertiesResult
    {
        [JsonProperty(PropertyName = "wifi_version")]
        public string WifiVersion { get; set; }

        [JsonProperty(PropertyName = "wifi_sta_mac_addr")]
        public string WifiStaMacAddr { get; set; }

        [JsonProperty(PropertyName = "wifi_ap_mac_addr")]
        public string WifiApMacAddr { get; set; }
    }
}
