/*
 * Serializes DateTime values as date-only strings and, when reading, returns the JSON token
 * deserialized as a string. CanConvert claims only properties of type DateTime.
 */
using Newtonsoft.Json;
using System;

namespace RenroFen.Services.Implementation.ExternalPartnerRequest.Converters
{
    // Example: { "UDX.EDXF.MIME_ISSUED_DATE" : "2002-09-24T06:00:00Z"}
    public class JsonDateTimeConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(DateTime);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) => serializer.Deserialize<string>(reader);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is DateTime date)
            {
                // The time part is dropped: a value of 24 September 2002 at 06:00 is written as
                // "2002-09-24".
                serializer.Serialize(writer, date.ToString("yyyy-MM-dd"));
            }
        }
    }
}
