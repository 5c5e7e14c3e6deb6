/*
 * Data contract with two serialized flags. Default builds a new instance on every read, so a
 * caller can change it without affecting other callers.
 */
using System.Runtime.Serialization;
using WelneVio.Models;

namespace WelneVio.Internals.OptOut
{
    [DataContract]
    internal class OptOutPreferences : SerializableModel
    {
        [DataMember]
        public bool Unsubscribed { get; set; }
        [DataMember]
        public bool OptOut { get; set; }

        public static OptOutPreferences Default
        {
            get
            {
                return new OptOutPreferences()
                {
                    OptOut = false,
                    Unsubscribed = false
                };
            }
        }
    }
}
