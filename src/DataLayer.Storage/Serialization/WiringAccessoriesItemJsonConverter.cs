/*
 * Reads a wiring-accessories item by picking its concrete class from the typeId member and filling
 * that instance from the same JSON. A JSON null returns null.
 */
using DataLayer.Portable.Installation.WiringAccessoriesItems;
using DataLayer.Storage.Installation.WiringAccessoriesItems;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace DataLayer.Storage.Serialization
{
    public class WiringAccessoriesItemJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // Accepts every type. ProjectJsonConverter calls it only for IWiringAccessoriesItem.
            return true;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            var jObject = JObject.Load(reader);
            var target = Create(jObject);
            // Populate fills the new instance through the serializer, so nested members still go
            // through its converters and contract resolver.
            serializer.Populate(jObject.CreateReader(), target);

            return target;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }

        private IWiringAccessoriesItem Create(JObject jObject)
        {
            // The discriminator is the literal name typeId, matched case-sensitively by the
            // JObject indexer, which returns null when the member is missing.
            var objectType = jObject["typeId"].ToObject<WiringAccessoriesObjectType>();

            switch (objectType)
            {
                case WiringAccessoriesObjectType.Group:
                    return new WiringAccessoriesItemGroup();

                case WiringAccessoriesObjectType.LightingArea:
                    return new LightingAreaWiringAccessoriesItem();

                case WiringAccessoriesObjectType.Socket:
                    // The Socket and Additional items are created from the Portable namespace
                    // classes.
                    return new Portable.Installation.WiringAccessoriesItems.SocketWiringAccessoriesItem();

                case WiringAccessoriesObjectType.SpecializedCircuit:
                    return new SpecializedCircuitWiringAccessoriesItem();

                case WiringAccessoriesObjectType.UnderfloorHeating:
                    // The heating item is built with a null constructor argument, and its members
                    // come from Populate afterwards.
                    return new HeatingWiringAccessoriesItem(null);

                case WiringAccessoriesObjectType.Additional:
                    return new Portable.Installation.WiringAccessoriesItems.AdditionalWiringAccessoriesItem();
            }

            // Any other typeId value yields null.
            return null;
        }
    }
}
