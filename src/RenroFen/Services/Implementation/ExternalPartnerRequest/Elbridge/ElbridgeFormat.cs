/*
 * Top-level JSON document sent as the result field of the
 * ExternalPartnerPostRequestElbridgeService body, with each property mapped to its exchange field
 * name. The two dates go through JsonDateTimeConverter and are written as yyyy-MM-dd strings.
 */
using Newtonsoft.Json;
using RenroFen.Services.Implementation.ExternalPartnerRequest.Converters;
using System;
using System.Collections.Generic;

namespace RenroFen.Services.Implementation.ExternalPartnerRequest.Elbridge
{
    public class ElbridgeFormat
    {
        [JsonProperty(PropertyName = "CONFIGURATION_URL")]
        public string ConfigurationUrl { get; set; }

        /// <summary>
        /// Filled with one entry per product line by ExternalPartnerPostRequestElbridgeService.
        /// </summary>
        [JsonProperty(PropertyName = "ITEM")]
        public IEnumerable<ElbridgeItem> Items { get; set; }

        [JsonProperty(PropertyName = "UDX.EDXF.MIME_SOURCE")]
        public string DocumentSource { get; set; }

        [JsonProperty(PropertyName = "UDX.EDXF.MIME_CODE")]
        public string DocumentCode { get; set; }

        [JsonProperty(PropertyName = "UDX.EDXF.MIME_FILENAME")]
        public string DocumentFileName { get; set; }

        [JsonProperty(PropertyName = "UDX.EDXF.MIME_DESIGNATION")]
        public string DocumentDescription { get; set; }

        [JsonProperty(PropertyName = "UDX.EDXF.MIME_ALT")]
        public string DocumentAlternativeDescription { get; set; }

        /// <summary>
        /// DateTime is a value type, so ignoring nulls does not drop it: when left unset, this is
        /// written as "0001-01-01".
        /// </summary>
        [JsonProperty(PropertyName = "UDX.EDXF.MIME_ISSUED_DATE ")]
        [JsonConverter(typeof(JsonDateTimeConverter))]
        public DateTime IssuedDate { get; set; }

        [JsonProperty(PropertyName = "UDX.EDXF.MIME_EXPIRY_DATE ")]
        [JsonConverter(typeof(JsonDateTimeConverter))]
        public DateTime ExpiryDate { get; set; }

        [JsonProperty(PropertyName = "HG.ZPL.INFO_TEXT")]
        public string InfoText { get; set; }
    }
}
