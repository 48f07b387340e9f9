// Stand-in for Xamarin.Essentials (the served build only throws off a device): network state, Internet unless a host sets otherwise.
using System;
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        None,
        Internet
    }

    public enum ConnectionProfile
    {
        Ethernet,
        WiFi,
        Cellular
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
    }

    public static class Connectivity
    {
        private static NetworkAccess _networkAccess = NetworkAccess.Internet;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        public static IEnumerable<ConnectionProfile> ConnectionProfiles { get; set; } = new[] { ConnectionProfile.Ethernet };

        /// <summary>
        /// In this stub the property is settable and raises ConnectivityChanged with empty
        /// arguments. In Xamarin.Essentials it is read-only.
        /// </summary>
        public static NetworkAccess NetworkAccess
        {
            get => _networkAccess;
            set
            {
                _networkAccess = value;
                ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs());
            }
        }
    }
}
