/*
 * Exposes a RenroFenApiHttpClient together with an initialization call and a proxy switch.
 */
using DataLayer.Storage.Infrastructure;

namespace RenroFen.Services
{
    public interface IHttpClientService
    {
        RenroFenApiHttpClient RenroFenApiHttpClient { get; }

        void Initialize();

        void SetUseProxy(bool useProxy);
    }
}
