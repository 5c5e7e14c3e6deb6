/*
 * Serializable category of a session event: lifecycle, navigation, content, commerce or custom.
 */
using System.Runtime.Serialization;

namespace WelneVio.Models.Enums
{
    [DataContract]
    internal enum SessionEventType
    {
        LifeCycle = 0,
        Navigation = 1,
        Content = 2,
        Commerce = 3,
        Custom = 4,
    }
}
