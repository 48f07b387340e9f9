/*
 * Data shapes serialized into the JSON body that ExternalPartnerPostRequestDefault posts. The body
 * is a named order holding a list of items, and each item carries manufacturer, reference,
 * quantity and EAN under the lowercase names set in the JsonProperty attributes.
 */
using DataLayer.Valvovan.Repository;
using Newtonsoft.Json;
using RenroFen.Models;
using RenroFen.Models.Exceptions;
using System.Collections.Generic;
using System.Net.Http;
using Xamarin.Essentials;

namespace RenroFen.Services.Implementation.ExternalPartnerRequest.Default
{
    public class DefaultFormat
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "items")]
        public List<DefaultItem> Items { get; set; }
    }

    public class DefaultItem
    {
        [JsonProperty(PropertyName = "manufacturer")]
        public string Manufacturer { get; set; }

        [JsonProperty(PropertyName = "reference")]
        public string Reference { get; set; }

        [JsonProperty(PropertyName = "quantity")]
        public int Quantity { get; set; }

        [JsonProperty(PropertyName = "ean")]
        public string Ean { get; set; }
    }
}
