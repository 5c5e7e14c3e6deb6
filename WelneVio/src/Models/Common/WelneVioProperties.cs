using System.Runtime.Serialization;

namespace WelneVio.Models.Common
{
    /// <summary>
    /// The SDK's own version, sent with each new session.
    /// </summary>
    [DataContract]
    internal class WelneVioProperties
    {
        [DataMember]
        public string SdkVersion { get; set; }
    }
}
