/*
 * Serializable kind of commerce offering, whose first three members match the CommerceEvents
 * groups.
 */
using System.Runtime.Serialization;

namespace WelneVio.Models.Enums
{
    [DataContract]
    internal enum CommerceType
    {
        InAppPurchase = 0,
        Trial = 1,
        Subscription = 2,
        Other = 3,
    }
}
