/*
 * Writes and reads a string as the whole content of a stream. Serialize flushes but does not
 * dispose its writer, so the caller's stream stays open; Deserialize disposes its reader, which
 * also closes the stream.
 */
using System.IO;

namespace WelneVio.Internals.Storage.Serialization
{
    internal class StringSerializer : ISerializer<string>
    {

        public string HttpContentType { get { return "text/plain"; } }

        public void Serialize(Stream stream, string obj)
        {
            var writer = new StreamWriter(stream);
            writer.Write(obj);
            writer.Flush();
        }

        public string Deserialize(Stream stream)
        {
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
   }
}
