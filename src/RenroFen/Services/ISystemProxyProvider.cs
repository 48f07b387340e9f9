/*
 * Supplies a proxy host and port, and an IWebProxy to give to an HTTP client handler.
 */
using System.Net;

namespace RenroFen.Services
{
    public interface ISystemProxyProvider
    {
        string ProxyAddress { get; }
        int ProxyPort { get; }

        IWebProxy GetProxyForClientHandler(bool useSystemProxy);
    }
}
