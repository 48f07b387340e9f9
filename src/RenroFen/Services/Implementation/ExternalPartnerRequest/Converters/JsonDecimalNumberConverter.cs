using Newtonsoft.Json;
using System;

namespace RenroFen.Services.Implementation.ExternalPartnerRequest.Converters
{
    // Example: { "QUANTITY" : 3.0 }
    public class JsonDecimalNumberConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(double);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) => serializer.Deserialize<double>(reader);

        /// <summary>
        /// Writes the number as a decimal, so it always carries a decimal place: 3 becomes 3.0.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => writer.WriteValue(Convert.ToDecimal(value));
    }
}
