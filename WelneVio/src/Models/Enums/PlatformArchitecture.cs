/*
 * Serializable processor architecture, with Unknown as the zero default.
 */
using System.Runtime.Serialization;

namespace WelneVio.Models.Enums
{
    [DataContract]
    internal enum PlatformArchitecture
    {
        Unknown = 0,
        X86 = 1,
        X64 = 2,
        Arm = 3,
    }
}
