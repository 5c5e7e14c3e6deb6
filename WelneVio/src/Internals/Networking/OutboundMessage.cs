using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Runtime.Serialization;
using WelneVio.Internals.Queuing.Durability;
using WelneVio.Internals.Storage.Serialization;
using WelneVio.Models;


namespace WelneVio.Internals.Networking
{
    /// <summary>
    /// A payload with where and how to send it, and its failed attempts. It is persisted with the
    /// queues, so it is a data contract. After a failure it waits out the backoff interval for its
    /// attempt count; past NetworkConstants.MaxRetries failures it is poisoned.
    /// </summary>
    [DataContract]
    internal class OutboundMessage
    {
        public OutboundMessage(SerializableModel payload, string destinationUri, string httpMethod)
        {
            Payload = payload;
            DestinationUri = destinationUri;
            HttpMethod = httpMethod;
        }

        [DataMember] public SerializableModel Payload { get; set; }
        [DataMember] public string DestinationUri { get; set; }
        [DataMember] public string HttpMethod { get; set; }
        [DataMember] public int Attempts { get; set; }

        /// <summary>
        /// UTC ticks of the last failed attempt.
        /// </summary>
        [DataMember] public long LastAttempt { get; set; }

        public int SecondsUntilSendable
        {
            get
            {
                if (Attempts == 0) return 0;
                var backoff = NetworkConstants.BackoffIntervals[Math.Min(Attempts, NetworkConstants.MaxRetries) - 1];
                var waited = TimeSpan.FromTicks(DateTimeOffset.UtcNow.UtcTicks - LastAttempt);
                return Math.Max(0, (int)Math.Ceiling((backoff - waited).TotalSeconds));
            }
        }

        public bool IsPoisoned { get { return Attempts > NetworkConstants.MaxRetries; } }

        public bool CanSend { get { return !IsPoisoned && SecondsUntilSendable == 0; } }

        public void AttemptFailed()
        {
            Attempts++;
            LastAttempt = DateTimeOffset.UtcNow.UtcTicks;
        }
    }
}
