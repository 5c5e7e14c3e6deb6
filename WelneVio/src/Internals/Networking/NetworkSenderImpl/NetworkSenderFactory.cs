/*
 * Builds the network sender: a new HttpClient whose User-Agent carries the SDK product name and
 * version from the properties factory, wrapped in the plain JSON HttpClientNetworkSender.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using WelneVio.Internals.DataProviders;

namespace WelneVio.Internals.Networking.NetworkSenderImpl
{
    // used to return the appropriate object for the platform in question
    static class NetworkSenderFactory
    {
        public static INetworkSender GetNetworkSender()
        {
            return GetHttpClientSender();
        }

        public static INetworkSender GetHttpClientSender()
        {
            var factory = DataProviders.DataProviders.Instance.WelneVioPropertiesFactory;
            var httpClient = new HttpClient();
            // Each call makes its own HttpClient, so each sender has its own client.
            httpClient.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue(factory.GetSdkProduct(), factory.GetSdkVersion()));
            return new HttpClientNetworkSender(httpClient);
        }
    }
}
