using System.Net.Http.Json;
using System.Text.Json;

namespace PrinoZa.Client.Shared
{
    public static class HttpClientExtensions
    {
        private static readonly JsonSerializerOptions WebJson = new(JsonSerializerDefaults.Web);

        /// <summary>
        /// Reads a JSON answer case-insensitively; a failed status throws.
        /// </summary>
        public static Task<T> GetJsonAsync<T>(this HttpClient client, string requestUri)
            => client.GetFromJsonAsync<T>(requestUri, WebJson);
    }
}
