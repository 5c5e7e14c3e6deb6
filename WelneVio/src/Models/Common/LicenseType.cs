/*
 * Serializable license kind, either trial, purchased or developer, with explicit numeric values.
 */
using System.Runtime.Serialization;

namespace WelneVio.Models.Common
{
    [DataContract]
    internal enum LicenseType
    {
        Trial = 0,
        Purchased = 1,
        Developer = 2,
    }
}
