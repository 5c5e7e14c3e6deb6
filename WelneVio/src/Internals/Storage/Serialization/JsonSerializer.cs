/*
 * Adapts a caller-supplied DataContractJsonSerializer to ISerializer: Serialize writes an object
 * to a stream as JSON, Deserialize reads one back and casts it to T, and HttpContentType reports
 * the JSON media type.
 */
using System.IO;
using System.Runtime.Serialization.Json;

namespace WelneVio.Internals.Storage.Serialization
{
    internal sealed class JsonSerializer<T> : ISerializer<T>
    {
        private readonly DataContractJsonSerializer _jsonSerializer;

        /// <summary>
        /// The serializer comes from the caller and should be built for T, or Deserialize's cast
        /// will fail.
        /// </summary>
        public JsonSerializer(DataContractJsonSerializer jsonSerializer)
        {
            _jsonSerializer = jsonSerializer;
        }

        public  string HttpContentType {  get { return "application/json"; } }

        public  void Serialize(Stream stream, T obj)
        {
            _jsonSerializer.WriteObject(stream, obj);
        }

        public T Deserialize(Stream stream)
        {
            // The cast throws if the stream holds a different type than T.
            return (T)_jsonSerializer.ReadObject(stream);
        }
    }
}
