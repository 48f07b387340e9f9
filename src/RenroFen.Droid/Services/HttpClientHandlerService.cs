/*
 * Builds an HttpClientHandler with client certificates set manually and server certificates
 * checked by a callback.
 */
using System.Net.Http;
using System.Net.Security;
using RenroFen.Services;
using System.Security.Cryptography.X509Certificates;

namespace RenroFen.Droid.Services
{
#pragma warning disable SA1201 // Elements should appear in the correct order
    public class HttpClientHandlerService : IHttpClientHandlerService
#pragma warning restore SA1201 // Elements should appear in the correct order
    {
        public HttpClientHandler GetHttpClientHandler()
        {
            var httpClientHandler = new HttpClientHandler();
            // Manual means no client certificate is picked up automatically; none is added here.
            httpClientHandler.ClientCertificateOptions = ClientCertificateOption.Manual;

            httpClientHandler.ServerCertificateCustomValidationCallback = ServerCertificateCustomValidation;

            return httpClientHandler;
        }

        private bool ServerCertificateCustomValidation(HttpRequestMessage requestMessage, X509Certificate2 certificate, X509Chain chain, SslPolicyErrors sslErrors)
        {
            // Accepts the server only when the platform reports no SSL errors; a name mismatch,
            // chain error or missing certificate rejects the connection.
            return sslErrors == SslPolicyErrors.None;
        }
    }
}
