/*
 * Carries the redirect response string that ChromeCustomTabsBrowser returns to the OpenID client.
 */
using System;

namespace RenroFen.Droid.Views
{
    public class OpenIdRedirectEventArgs : EventArgs
    {
        public OpenIdRedirectEventArgs(string response)
        {
            Response = response;
        }

        public string Response { get; set; }
    }
}
