/*
 * Generic JSON response envelope that carries a data payload alongside an optional list of coded
 * error messages.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace Com.Braroren.VersioningLibrary.DataTransfer
{
    public class BaseResponse<T>
    {
        [JsonProperty("data")]
        public T Data { get; set; }

        [JsonProperty("errors")]
        public IEnumerable<Error> Errors { get; set; }

        /// <summary>
        /// Computed and not serialized; false when errors is null or empty, true as soon as one
        /// entry is present.
        /// </summary>
        [JsonIgnore]
        public bool HasErrors => Errors != null && Errors.Any();
    }

    public class Error
    {
        [JsonProperty("code")]
        public int Code { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
