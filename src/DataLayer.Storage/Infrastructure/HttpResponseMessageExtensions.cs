/*
 * Turns a non-success HTTP response into an ApiCallHttpResponseException that holds the status
 * code and body. The body is read only when the status is not a success.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace DataLayer.Storage.Infrastructure
{
    public static class HttpResponseMessageExtensions
    {
        public static async Task EnsureSuccessStatusCodeAsync(this HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
            {
                return;
            }

            var content = await response.Content.ReadAsStringAsync();

            throw new ApiCallHttpResponseException(response.StatusCode, content);
        }
    }
}
