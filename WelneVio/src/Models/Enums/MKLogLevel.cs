/*
 * Serializable log level numbered like the public LogLevel, with Critical where LogLevel has
 * Fatal.
 */
using System.Runtime.Serialization;

namespace WelneVio.Models.Enums
{
    [DataContract]
    internal enum MKLogLevel
    {
        Trace = 0,
        Info = 1,
        Debug = 2,
        Error = 3,
        Critical = 4,
    }
}
