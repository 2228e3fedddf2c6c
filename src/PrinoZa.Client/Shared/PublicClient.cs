/*
 * Holds the HttpClient it is constructed with and exposes it as Client.
 */
using System.Net.Http;

namespace PrinoZa.Client.Shared
{
    public class PublicClient
    {
        public HttpClient Client { get; }
        public PublicClient(HttpClient httpClient)
        {
            Client = httpClient;
        }
    }
}
