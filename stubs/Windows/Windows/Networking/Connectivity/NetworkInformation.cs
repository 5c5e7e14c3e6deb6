// Stand-in for Windows.Networking.Connectivity.NetworkInformation: the phone's connection is this
// machine's first working network interface, and it reports Internet access unless the stand-in's
// hook Connect(false) has taken the network away.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

namespace Windows.Networking.Connectivity
{
    public enum NetworkConnectivityLevel { None = 0, LocalAccess = 1, ConstrainedInternetAccess = 2, InternetAccess = 3 }

    public delegate void NetworkStatusChangedEventHandler(object sender);

    public sealed class NetworkAdapter
    {
        internal NetworkAdapter(NetworkInterface nic)
        {
            // .NET's interface types are the IANA ifType numbers WinRT reports.
            IanaInterfaceType = (uint)nic.NetworkInterfaceType;
            NetworkAdapterId = new Guid(MD5.HashData(Encoding.UTF8.GetBytes(nic.Id)));
        }

        public uint IanaInterfaceType { get; }
        public Guid NetworkAdapterId { get; }
    }

    public sealed class ConnectionProfile
    {
        internal ConnectionProfile(NetworkAdapter adapter) { NetworkAdapter = adapter; }

        public NetworkAdapter NetworkAdapter { get; }

        public NetworkConnectivityLevel GetNetworkConnectivityLevel() => NetworkInformation.Connected ? NetworkConnectivityLevel.InternetAccess : NetworkConnectivityLevel.None;
    }

    public sealed class IPInformation
    {
        internal IPInformation(NetworkAdapter adapter) { NetworkAdapter = adapter; }

        public NetworkAdapter NetworkAdapter { get; }
    }

    public static class NetworkInformation
    {
        public static event NetworkStatusChangedEventHandler NetworkStatusChanged;

        internal static bool Connected = true;

        /// <summary>The phone loses (false) or regains (true) its network; raised on the calling thread.</summary>
        public static void Connect(bool connected)
        {
            Connected = connected;
            NetworkStatusChanged?.Invoke(null);
        }

        /// <summary>A new start of the app: connected, and the handlers of the one before are gone.</summary>
        internal static void Reset()
        {
            Connected = true;
            NetworkStatusChanged = null;
        }

        static IEnumerable<NetworkInterface> Interfaces()
        {
            var up = NetworkInterface.GetAllNetworkInterfaces().Where(n => n.OperationalStatus != OperationalStatus.Down);
            return up.OrderBy(n => n.NetworkInterfaceType == NetworkInterfaceType.Loopback);
        }

        public static ConnectionProfile GetInternetConnectionProfile()
        {
            var nic = Interfaces().FirstOrDefault();
            return nic == null ? null : new ConnectionProfile(new NetworkAdapter(nic));
        }

        public static IReadOnlyList<HostName> GetHostNames()
        {
            return Interfaces().SelectMany(nic => nic.GetIPProperties().UnicastAddresses
                    .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork || a.Address.AddressFamily == AddressFamily.InterNetworkV6)
                    .Select(a => new HostName(a.Address.ToString(), new IPInformation(new NetworkAdapter(nic)))))
                .ToList();
        }
    }
}

namespace Windows.Networking
{
    public sealed class HostName
    {
        internal HostName(string name, Connectivity.IPInformation ipInformation)
        {
            CanonicalName = name;
            IPInformation = ipInformation;
        }

        public string CanonicalName { get; }
        public Connectivity.IPInformation IPInformation { get; }
    }
}
