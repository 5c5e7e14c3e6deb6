/*
 * Serializable connectivity state, one of none, disconnected, cellular, Wi-Fi, Ethernet or
 * blocked, with explicit values.
 */
using System.Runtime.Serialization;

namespace WelneVio.Models.Enums
{
    [DataContract]
    internal enum NetworkConnectivity
    {
        None = 0,
        Disconnected = 1,
        Cellular = 2,
        WiFi = 3,
        Ethernet = 4,
        Blocked = 5,
    }
}
