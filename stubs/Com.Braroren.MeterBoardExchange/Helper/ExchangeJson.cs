// Stand-in for Com.Braroren.MeterBoardExchange (the maker's library, not served here): reads the exchange's JSON answers.
using Newtonsoft.Json;

namespace Com.Braroren.MeterBoardExchange.Helper
{
    public static class ExchangeJson
    {
        /// <summary>Reads a JSON answer; property names match in any case, enums by name or number.</summary>
        public static T Deserialize<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }
}
