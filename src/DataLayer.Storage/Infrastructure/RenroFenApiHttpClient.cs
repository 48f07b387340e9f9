/*
 * HttpClient that keeps a reference to the handler it was built with, so callers can reach that
 * handler after construction.
 */
using System.Net.Http;

namespace DataLayer.Storage.Infrastructure
{
    public class RenroFenApiHttpClient : HttpClient
    {
        private HttpClientHandler _httpHandler;

        public RenroFenApiHttpClient(HttpClientHandler handler) : base(handler)
        {
            _httpHandler = handler;
        }

        public HttpClientHandler HttpHandler { get { return _httpHandler; } }
    }
}
