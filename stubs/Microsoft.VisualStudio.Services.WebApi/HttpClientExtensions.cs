// Stand-in for Microsoft's Visual Studio Services WebApi library, written for Dispatch because it
// is not served here: only the HttpClient extensions Dispatch calls (PATCH, and DELETE with a
// body), which net48's HttpClient lacks.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Microsoft.VisualStudio.Services.WebApi
{
    /// <summary>
    /// HttpClient verbs missing from .NET Framework 4.8.
    /// </summary>
    public static class HttpClientExtensions
    {
        private static readonly HttpMethod Patch = new HttpMethod("PATCH");

        /// <summary>
        /// Sends a PATCH request with the given body.
        /// </summary>
        public static Task<HttpResponseMessage> PatchAsync(this HttpClient client, string requestUri, HttpContent content)
        {
            return Send(client, Patch, requestUri, content);
        }

        /// <summary>
        /// Sends a DELETE request with the given body.
        /// </summary>
        public static Task<HttpResponseMessage> DeleteAsync(this HttpClient client, string requestUri, HttpContent content)
        {
            return Send(client, HttpMethod.Delete, requestUri, content);
        }

        private static Task<HttpResponseMessage> Send(HttpClient client, HttpMethod method, string requestUri, HttpContent content)
        {
            var request = new HttpRequestMessage(method, new Uri(requestUri, UriKind.RelativeOrAbsolute))
            {
                Content = content
            };
            return client.SendAsync(request);
        }
    }
}
