// Stand-in for the analytics service WelneVio posts to: accepts POSTs under /api/v2/ on 127.0.0.1,
// answers 200 and prints one line per request (path and body, gzip bodies decompressed).
using System;
using System.IO;
using System.IO.Compression;
using System.Net;

namespace AnalyticsServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Analytics server listening on http://127.0.0.1:" + port + "/api/v2/");
            while (true)
            {
                var context = listener.GetContext();
                var request = context.Request;
                if (request.HttpMethod != "POST" || !request.Url.AbsolutePath.StartsWith("/api/v2/"))
                {
                    context.Response.StatusCode = 404;
                    context.Response.Close();
                    continue;
                }
                Stream body = request.InputStream;
                if (string.Equals(request.Headers["Content-Encoding"], "gzip", StringComparison.OrdinalIgnoreCase))
                {
                    body = new GZipStream(body, CompressionMode.Decompress);
                }
                try
                {
                    using (var reader = new StreamReader(body))
                    {
                        Console.WriteLine(request.Url.AbsolutePath + " " + reader.ReadToEnd().Trim().Replace("\r", "").Replace("\n", " "));
                    }
                    context.Response.StatusCode = 200;
                }
                catch (InvalidDataException e)
                {
                    Console.WriteLine(request.Url.AbsolutePath + " unreadable body: " + e.Message);
                    context.Response.StatusCode = 400;
                }
                context.Response.Close();
            }
        }
    }
}
