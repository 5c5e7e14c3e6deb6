using System;
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Models.Enums;
using Windows.Networking.Connectivity;

namespace WelneVio.Internals.Networking
{
    /// <summary>
    /// Figures out network connectivity information.
    /// </summary>
    static class NetworkConnectivityHelper
    {
        /// <summary>
        /// Figures out whether the device is currently connected to the Internet or if it has the capability to be
        /// </summary>
        /// <returns><c>true</c> if there's an active Internet connection, or one that the device could currently connect to</returns>
        public static bool IsInternetAvailable()
        {
            // Only an Internet-level profile maps to Ethernet, WiFi or Cellular, so None and
            // Disconnected both read as unavailable here.
            switch (GetNetworkConnectivity())
            {
                case NetworkConnectivity.Ethernet:
                case NetworkConnectivity.WiFi:
                case NetworkConnectivity.Cellular:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Gets the network capabilities of the current device.
        /// </summary>
        public static NetworkConnectivity GetNetworkConnectivity()
        {
            try
            {
                // A null profile means no connection profile currently reaches the Internet, which
                // is reported as Disconnected below.
                var connectionProfile = NetworkInformation.GetInternetConnectionProfile();
                
                if (connectionProfile != null)
                {
                    var connectivityLevel = connectionProfile.GetNetworkConnectivityLevel();

                    switch (connectivityLevel)
                    {
                        case NetworkConnectivityLevel.None:
                            return NetworkConnectivity.None;
                        case NetworkConnectivityLevel.LocalAccess:
                        // A profile limited to the local network or constrained Internet access
                        // cannot reach the API, so it counts as Disconnected rather than None.
                        case NetworkConnectivityLevel.ConstrainedInternetAccess:
                            return NetworkConnectivity.Disconnected;
                        case NetworkConnectivityLevel.InternetAccess:
                            //determine what network adapter type we're on

                            var ianaInterfaceId = connectionProfile.NetworkAdapter.IanaInterfaceType;

                            // The adapter type only decides the reported kind; every
                            // Internet-level profile counts as available in IsInternetAvailable.
                            return IdentifyNetworkDevice(ianaInterfaceId);
                        default:
                            return NetworkConnectivity.None;
                    }
                }
                return NetworkConnectivity.Disconnected;
            }
            catch (Exception ex)
            {
                // Any failure while querying the platform is logged and treated as Disconnected,
                // so callers never see an exception from here.
                LoggingManager.Instance.LogError("Error trying to determine device's network capabilities on Windows 8", ex);
                return NetworkConnectivity.Disconnected;
            }
        }

        internal static NetworkConnectivity IdentifyNetworkDevice(uint ianaInterfaceId)
        {
            // Any interface type other than 6 or 71 falls through to Cellular, so unknown adapters
            // still report Internet as available.
            switch (ianaInterfaceId)
            {
                case 6:
                    return NetworkConnectivity.Ethernet;
                case 71:
                    return NetworkConnectivity.WiFi;
                default:
                    return NetworkConnectivity.Cellular;
            }
        }
    }
}
