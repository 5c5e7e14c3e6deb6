/*
 * Defines the JSON messages the SDK sends. Every message derives from SessionModel, so each
 * carries the API key, session, user and time. Only a session start carries the app, device, user
 * and SDK property sets. A session end carries nothing beyond the shared fields. Under
 * DataContract serialization, only members marked DataMember are written.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using WelneVio.Models.Common;
using WelneVio.Models.Enums;

namespace WelneVio.Models
{
    /// <summary>
    /// Base of everything the SDK stores or sends as JSON.
    /// </summary>
    [DataContract]
    internal class SerializableModel
    {
    }

    /// <summary>
    /// What every message to the API carries: the app's key, the session, the user and when.
    /// Timestamp is local ticks and UtcOffset the offset's ticks.
    /// </summary>
    [DataContract]
    internal class SessionModel : SerializableModel
    {
        [DataMember] public string ApiKey { get; set; }
        [DataMember] public string SessionId { get; set; }
        [DataMember] public string UserId { get; set; }
        /// <summary>
        /// Ticks are 100 ns. A local time of 10:00 with a UtcOffset of +1 hour (36,000,000,000
        /// ticks) stands for 09:00 UTC, since UTC equals Timestamp minus UtcOffset.
        /// </summary>
        [DataMember] public long Timestamp { get; set; }
        [DataMember] public long UtcOffset { get; set; }
    }

    [DataContract]
    internal class NewSession : SessionModel
    {
        /// <summary>
        /// The only message type that carries the property sets.
        /// </summary>
        [DataMember] public AppProperties AppProperties { get; set; }
        [DataMember] public DeviceProperties DeviceProperties { get; set; }
        [DataMember] public UserProperties UserProperties { get; set; }
        [DataMember] public WelneVioProperties WelneVioProperties { get; set; }
    }

    /// <summary>
    /// Has no fields of its own. The end of a session is told by the message type alone.
    /// </summary>
    [DataContract]
    internal class SessionEnd : SessionModel
    {
    }

    [DataContract]
    internal class NewSessionEvent : SessionModel
    {
        [DataMember] public string EventName { get; set; }
        [DataMember] public SessionEventType EventType { get; set; }
        [DataMember] public string PageName { get; set; }
        /// <summary>
        /// Event parameters are free-form string pairs.
        /// </summary>
        [DataMember] public IDictionary<string, string> Parameters { get; set; }
    }

    [DataContract]
    internal class NewCommercialTransaction : SessionModel
    {
        [DataMember] public string EventName { get; set; }
        [DataMember] public CommerceType CommerceType { get; set; }
        [DataMember] public string ProductId { get; set; }
        [DataMember] public string ProductName { get; set; }
        [DataMember] public string CommerceEngine { get; set; }
    }

    [DataContract]
    internal class NewLogMessage : SessionModel
    {
        [DataMember] public LogLevel Level { get; set; }
        [DataMember] public string Message { get; set; }
        /// <summary>
        /// The exception details are carried as a nested object beside the text message.
        /// </summary>
        [DataMember] public MKException Exception { get; set; }
        [DataMember] public IDictionary<string, string> State { get; set; }
        [DataMember] public string PageName { get; set; }
    }

    [DataContract]
    internal class NewOptOut : SessionModel
    {
        /// <summary>
        /// The user's opt-out choice, sent with the same session fields as every other message.
        /// </summary>
        [DataMember] public bool OptOut { get; set; }
    }
}
