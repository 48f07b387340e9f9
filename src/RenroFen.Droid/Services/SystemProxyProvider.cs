/*
 * Reads the device's HTTP proxy host and port and builds an IWebProxy from them for an HTTP client
 * handler. Both properties query the system on every access, so GetProxyForClientHandler reads the
 * host more than once and the port once, with no caching.
 */
using System;
using System.Net;
using Android.OS;
using Java.Lang;
using Plugin.CurrentActivity;
using RenroFen.Services;
using Proxy = Android.Net.Proxy;

namespace RenroFen.Droid.Services
{
    public class SystemProxyProvider : ISystemProxyProvider
    {
        private const string ConstantHttp = "http";

        public string ProxyAddress
        {
            get
            {
                // On 4.0 and later, the proxy comes from Java system properties; earlier versions
                // ask the Proxy API with a context.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.IceCreamSandwich)
                {
                    return JavaSystem.GetProperty("http.proxyHost");
                }

                // Below 4.0, the plugin's current activity supplies the context, and the
                // application context is used when no activity is tracked.
                return Proxy.GetHost(CrossCurrentActivity.Current.Activity ?? Android.App.Application.Context);
            }
        }

        public int ProxyPort
        {
            get
            {
                if (Build.VERSION.SdkInt >= BuildVersionCodes.IceCreamSandwich)
                {
                    // A missing or non-numeric port yields 0.
                    int.TryParse(JavaSystem.GetProperty("http.proxyPort"), out int port);
                    return port;
                }

                return Proxy.GetPort(CrossCurrentActivity.Current.Activity ?? Android.App.Application.Context);
            }
        }

        public IWebProxy GetProxyForClientHandler(bool useSystemProxy)
        {
            // The system proxy is used only when the caller asks for it and a non-empty host is
            // set.
            if (useSystemProxy && !string.IsNullOrEmpty(ProxyAddress))
            {
                Uri proxyUri;
                if (ProxyAddress.StartsWith(ConstantHttp))
                {
                    proxyUri = new Uri($"{ProxyAddress}:{ProxyPort}");
                }
                else
                {
                    proxyUri = new Uri($"{ConstantHttp}://{ProxyAddress}:{ProxyPort}");
                }

                return new WebProxy
                {
                    Address = proxyUri
                };
            }

            // Without the system proxy, the framework default proxy is returned, not null.
            return WebRequest.DefaultWebProxy;
        }
    }
}
