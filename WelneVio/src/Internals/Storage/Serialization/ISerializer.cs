/*
 * Declares stream serialization of T, which also reports the HTTP content type of its output.
 */
using System.IO;

namespace WelneVio.Internals.Storage.Serialization
{
    internal interface ISerializer<T>
    {
        string HttpContentType { get; }
        void Serialize(Stream stream, T obj);
        T Deserialize(Stream stream);
    }

    internal enum SerializationStrategy
    {
        Json = 0,
        /// <summary>
        /// The values are set explicitly, so String stays 12 whatever the member order.
        /// </summary>
        String = 12,
    }
}
