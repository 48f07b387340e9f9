/*
 * One product line in the exchange document, with each property mapped to its upper-case exchange
 * field name.
 */
using Newtonsoft.Json;
using RenroFen.Services.Implementation.ExternalPartnerRequest.Converters;
using System;

namespace RenroFen.Services.Implementation.ExternalPartnerRequest.Elbridge
{
    public class ElbridgeItem
    {
        /// <summary>
        /// ExternalPartnerPostRequestElbridgeService sets this to the same fixed value for every
        /// item.
        /// </summary>
        [JsonProperty(PropertyName = "SUPPLIER_ID_GLN")]
        public string SupplierId { get; set; }

        [JsonProperty(PropertyName = "MANUFACTURER_PID")]
        public string ManufacturerPid { get; set; }

        [JsonProperty(PropertyName = "MANUFACTURER_TYPE_DESCR")]
        public string ManufacturerTypeDescription { get; set; }

        [JsonProperty(PropertyName = "REFNUMBER_CONFIG")]
        public string RefnumberConfig { get; set; }

        [JsonProperty(PropertyName = "INTERNATIONAL_PID")]
        public string InternationalPid { get; set; }

        [JsonProperty(PropertyName = "DESCRIPTION_SHORT")]
        public string DescriptionShort { get; set; }

        [JsonProperty(PropertyName = "CONTENT_UNIT")]
        public string ContentUnit { get; set; }

        [JsonProperty(PropertyName = "UDX.EDXF.DISCOUNT_GROUP_MANUFACTURER")]
        public string DiscountGroupManufacturer { get; set; }

        /// <summary>
        /// Written through JsonDecimalNumberConverter instead of the default number output.
        /// ExternalPartnerPostRequestElbridgeService fills it from an integer quantity.
        /// </summary>
        [JsonProperty(PropertyName = "QUANTITY")]
        [JsonConverter(typeof(JsonDecimalNumberConverter))]
        public double Quantity { get; set; }

        [JsonProperty(PropertyName = "ORDER_UNIT")]
        public string OrderUnit { get; set; }

        /// <summary>
        /// Nullable, so under NullValueHandling.Ignore it is omitted when unset, as are the unset
        /// string properties.
        /// </summary>
        [JsonProperty(PropertyName = "VALIDITY_END")]
        public DateTime? ValidityEnd { get; set; }
    }
}
