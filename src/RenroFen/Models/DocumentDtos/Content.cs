/*
 * Describes one item placed on a rail, read by Newtonsoft.Json from camelCase keys, with each
 * property filled from the key named in its attribute.
 */
using Newtonsoft.Json;

namespace RenroFen.Models.DocumentDtos
{
    public class Content
    {
        [JsonProperty("uniqueId")]
        public int UniqueId { get; set; }

        [JsonProperty("reference")]
        public string Reference { get; set; }

        [JsonProperty("railPosition")]
        public decimal RailPosition { get; set; }

        /// <summary>
        /// Nullable, so a JSON null or a missing key leaves the item without a parent.
        /// </summary>
        [JsonProperty("parent")]
        public int? Parent { get; set; }

        /// <summary>
        /// The property and its key both use the spelling "applicance", so incoming JSON must use
        /// that exact spelling to fill it.
        /// </summary>
        [JsonProperty("applicanceId")]
        public string ApplicanceId { get; set; }

        [JsonProperty("applicanceLabel")]
        public string ApplicanceLabel { get; set; }

        [JsonProperty("location")]
        public string Location { get; set; }

        /// <summary>
        /// Nullable, so an item can carry no caliber at all.
        /// </summary>
        [JsonProperty("caliber")]
        public int? Caliber { get; set; }

        [JsonProperty("itemIdentifier")]
        public string ItemIdentifier { get; set; }
    }
}
