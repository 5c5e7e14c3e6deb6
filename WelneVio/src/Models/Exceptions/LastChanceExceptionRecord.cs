using System.Runtime.Serialization;

namespace WelneVio.Models.Exceptions
{
    /// <summary>
    /// An exception that ended the app, kept on disk until the next start reports it.
    /// </summary>
    [DataContract]
    internal class LastChanceExceptionRecord
    {
        [DataMember] public string ExceptionType { get; set; }
        [DataMember] public string Message { get; set; }
        [DataMember] public string StackTrace { get; set; }
    }
}
