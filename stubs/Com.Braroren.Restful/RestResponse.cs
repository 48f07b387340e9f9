// Stand-in for Com.Braroren.Restful (the maker's library, not served here): the envelope of the web API's JSON answers, written from the app's callers.
using System.Collections.Generic;

namespace Com.Braroren.Restful
{
    /// <summary>An answer of the web API: its data items and the errors that it reports.</summary>
    public class RestResponse<T>
    {
        public List<T> Data { get; set; } = new List<T>();

        public List<string> Errors { get; set; } = new List<string>();

        public bool HasErrors => Errors != null && Errors.Count > 0;
    }
}
