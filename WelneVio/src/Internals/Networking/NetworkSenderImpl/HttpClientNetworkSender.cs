/*
 * Sends an OutboundMessage over HTTP and reports the outcome as an ApiResponse. PrepareMessage
 * builds a request from the message's own method and URI, and PrepareContent serializes the
 * payload to JSON and strips "__type" entries before the body is attached. Once the response
 * headers arrive they become an ApiResponse with the status code, a success flag and the original
 * message. Subclasses can override PrepareContent to change how the body is encoded.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using System.Text.RegularExpressions;
using WelneVio.Internals.Storage.Serialization;
using WelneVio.Models;

namespace WelneVio.Internals.Networking.NetworkSenderImpl
{
    class HttpClientNetworkSender : INetworkSender
    {
        /// <summary>
        /// One HttpClient is shared by every send through this sender, so its default headers apply
        /// to all requests.
        /// </summary>
        internal readonly HttpClient Client;
        public HttpClientNetworkSender(HttpClient client)
        {
            Client = client;
        }

        public async Task<ApiResponse> SendMessage(OutboundMessage message)
        {
            try
            {
                var requestMessage = PrepareMessage(message);
                // ResponseHeadersRead completes the call once headers arrive; the body is never
                // read, since only the status is used.
                return await Client.SendAsync(requestMessage, HttpCompletionOption.ResponseHeadersRead)
                                   .ContinueWith(x => ProcessHttpResponse(x.Result, message));
            }
            catch (AggregateException)
            {
                // An AggregateException becomes a made-up 500 failure, which the manager treats
                // like any other failed response and retries.
                return new ApiResponse()
                {
                    HttpStatus = 500,
                    IsSuccess = false,
                    Message = message
                };
            }
        }

        /// <summary>
        /// Same as the overload above, but the token is passed to SendAsync so Stop can cut off a
        /// pending request.
        /// </summary>
        public async Task<ApiResponse> SendMessage(OutboundMessage message, CancellationToken cancellationToken)
        {
            try
            {
                var requestMessage = PrepareMessage(message);
                return await Client.SendAsync(requestMessage, HttpCompletionOption.ResponseHeadersRead,cancellationToken)
                                   .ContinueWith(x => ProcessHttpResponse(x.Result, message));
            }
            catch (AggregateException)
            {
                return new ApiResponse()
                {
                    HttpStatus = 500,
                    IsSuccess = false,
                    Message = message
                };
            }
        }

        public ApiResponse ProcessHttpResponse(HttpResponseMessage responseMessage, OutboundMessage originalMessage)
        {
            // Only the headers were read; disposing the response releases its connection.
            using (responseMessage)
                return new ApiResponse()
                {
                    HttpStatus = (int)responseMessage.StatusCode,
                    Message = originalMessage,
                    IsSuccess = responseMessage.IsSuccessStatusCode
                };
        }

        internal HttpRequestMessage PrepareMessage(OutboundMessage message)
        {
            // The HTTP method string comes from the message, such as the POST constants in
            // NetworkConstants.
            return new HttpRequestMessage(new HttpMethod(message.HttpMethod), message.DestinationUri)
                {
                    Content = PrepareContent<SerializableModel>(message.Payload)
                };
        }

        internal virtual HttpContent PrepareContent<T>(T payload)
        {
            var serializer = FileSerializerFactory.GetJsonSerializer<T>(false);

            // Disposing the reader also disposes serOut; the position is reset after serializing
            // so the reader sees the whole text.
            using (var serOut = new MemoryStream())
            using (var sr = new StreamReader(serOut))
            {
                serializer.Serialize(serOut, payload);
                serOut.Seek(0, SeekOrigin.Begin);
                var stringData = sr.ReadToEnd();

                //The server can't handle expecting "__type": property, since that's a Microsoft-only thing. So we have to strip it out before converting to a string.
                stringData = Regex.Replace(stringData, string.Empty);
                // StringContent's default content type is replaced with the serializer's.
                var httpContent = new StringContent(stringData);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue(serializer.HttpContentType);
                return httpContent;
            }
        }

        /// <summary>
        /// Matches a "__type" property whose value uses letters, digits, '#', ':' and '.', together
        /// with its trailing comma, so removing the match leaves valid JSON.
        /// </summary>
        public static readonly string JsonTypeInformationRegex = "\\\"__type\\\":\\\"[a-zA-Z0-9#:.]+\\\",";
        public static Regex Regex = new Regex(JsonTypeInformationRegex);
    }
}
