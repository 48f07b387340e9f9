/*
 * Declares a single call that supplies an HttpClientHandler.
 */
using System.Net.Http;

namespace RenroFen.Services
{
    public interface IHttpClientHandlerService
    {
        HttpClientHandler GetHttpClientHandler();
    }
}
