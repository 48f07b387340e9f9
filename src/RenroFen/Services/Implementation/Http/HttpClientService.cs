/*
 * Builds and rebuilds the shared API HTTP client. A handler is resolved from the IoC container,
 * the client is wrapped around it, proxy use is decided from the flag and the system proxy
 * address, and a JSON Accept header plus any stored bearer token are set as default headers.
 * Initialize creates the client only when none exists yet, while SetUseProxy replaces it on every
 * call and disposes the previous one.
 */
using DataLayer.Portable.Preferences;
using DataLayer.Storage.Infrastructure;
using MvvmCross;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

namespace RenroFen.Services.Implementation.Http
{
    /// <summary>The http client service.</summary>
    public class HttpClientService : IHttpClientService
    {
        /// <summary>The _option repository</summary>
        private readonly IOptionRepository _optionRepository;

        /// <summary>The _system proxy provider.</summary>
        private readonly ISystemProxyProvider _systemProxyProvider;

        /// <summary>Initializes a new instance of the <see cref="HttpClientService"/> class.</summary>
        public HttpClientService(ISystemProxyProvider systemProxyProvider, IOptionRepository optionRepository)
        {
            _systemProxyProvider = systemProxyProvider;
            _optionRepository = optionRepository;
        }

        /// <summary>Gets the renrofen api http client.</summary>
        public RenroFenApiHttpClient RenroFenApiHttpClient { get; private set; }

        /// <summary>The initialize.</summary>
        public void Initialize()
        {
            // Later Initialize calls leave an existing client untouched, so a client set up by
            // SetUseProxy(false) keeps its settings.
            if (this.RenroFenApiHttpClient == null)
            {
                this.SetUseProxy(true);
            }
        }

        /// <summary>The set use proxy.</summary>
        /// <param name="useProxy">The use proxy.</param>
        public void SetUseProxy(bool useProxy)
        {
            // The handler is configured below, after it has been passed to the client, so all
            // proxy settings go onto this handler before any request is sent through it.
            HttpClientHandler httpClientHandler = Mvx.IoCProvider.Resolve<IHttpClientHandlerService>().GetHttpClientHandler();
            // The old client is disposed before being replaced, so code must read
            // RenroFenApiHttpClient again after this call instead of keeping an earlier instance.
            this.RenroFenApiHttpClient?.Dispose();

            this.RenroFenApiHttpClient = new RenroFenApiHttpClient(httpClientHandler);

            // Use proxy or not
            if (useProxy && !string.IsNullOrEmpty(_systemProxyProvider.ProxyAddress))
            {
                // The proxy is used only when both the flag is true and the system reports a
                // non-empty proxy address; an empty address turns the proxy off even when useProxy
                // is true.
                httpClientHandler.Proxy = _systemProxyProvider.GetProxyForClientHandler(true);
                httpClientHandler.UseProxy = true;
            }
            else
            {
                httpClientHandler.UseProxy = false;
            }

            // Accept is cleared before JSON is added, so only one Accept value is sent.
            this.RenroFenApiHttpClient.DefaultRequestHeaders.Accept.Clear();
            this.RenroFenApiHttpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            // The bearer header comes from the token stored at the time of this call and is set
            // nowhere else here; a new token only reaches the headers when the client is rebuilt.
            if (!string.IsNullOrEmpty(_optionRepository.AccessToken))
            {
                this.RenroFenApiHttpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _optionRepository.AccessToken);
            }
        }
    }
}
