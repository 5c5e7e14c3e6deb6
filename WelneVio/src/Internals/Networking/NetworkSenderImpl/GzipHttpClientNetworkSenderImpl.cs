using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using WelneVio.Internals.Storage.Serialization;

namespace WelneVio.Internals.Networking.NetworkSenderImpl
{
    class GzipHttpClientNetworkSenderImpl : HttpClientNetworkSender
    {
        public GzipHttpClientNetworkSenderImpl(HttpClient client) : base(client)
        {
        }

        internal override HttpContent PrepareContent<T>(T payload)
        {
            var serializer = FileSerializerFactory.GetJsonSerializer<T>(false);

            // Not disposed here because StreamContent reads from it when the request is sent.
            var gzippedStream = new MemoryStream();

            //first, convert it to a JSON file
            using (var jsonSerializedStream = new MemoryStream())
            {
                serializer.Serialize(jsonSerializedStream, payload);
                // The "__type" property is stripped as in the plain sender, since the server can't
                // handle it.
                var json = Encoding.UTF8.GetBytes(Regex.Replace(Encoding.UTF8.GetString(jsonSerializedStream.ToArray()), string.Empty));
                jsonSerializedStream.Seek(0, SeekOrigin.Begin); //seek to the beginning

                using (var innerStream = new MemoryStream())
                {
                    // leaveOpen is true so innerStream can still be read once the gzip stream is
                    // closed; disposing the gzip stream first flushes the final compressed block.
                    using (var gzipStream = new GZipStream(innerStream, CompressionMode.Compress, true))
                    {
                        //copy the data into the gzip stream
                        gzipStream.Write(json, 0, json.Length);
                    }

                    //copy the gzipped stream into the MemoryStream we'll be submitting
                    innerStream.Seek(0, SeekOrigin.Begin);
                    innerStream.CopyTo(gzippedStream);
                }
            }
            // Rewound so StreamContent sends from the start; the length header below must match
            // the full compressed size.
            gzippedStream.Seek(0, SeekOrigin.Begin);

            //chain them up into a Http Object
            var content = new StreamContent(gzippedStream);
            content.Headers.ContentEncoding.Add("gzip");
            content.Headers.ContentType = new MediaTypeHeaderValue(serializer.HttpContentType);
            content.Headers.ContentLength = gzippedStream.Length;

            return content;
        }
    }
}
