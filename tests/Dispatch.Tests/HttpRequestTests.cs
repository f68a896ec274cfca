/*
 * Exercises the HTTP request service against an HttpListener on a free loopback port. Fire points
 * the request's URI at the listener, triggers it, records the method, raw URL, Content-Type,
 * X-Time header and body that arrive, answers with a chosen status, and then checks both Trigger's
 * result and IsEnabled. The cases cover headers with a payload, PATCH and DELETE bodies, a 404
 * failure and a request whose URI was never set.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Dispatch.Properties;
using Dispatch.Services.Dispatch;
using Dispatch.Services.Dispatch.HttpRequest;
using Unity;
using Xunit;

namespace Dispatch.Tests
{
    /// <summary>
    /// HTTP requests reach a loopback HttpListener with their verb, headers and payload.
    /// </summary>
    public class HttpRequestTests
    {
        private readonly IUnityContainer _container = TestContainer.Create();

        private class Received
        {
            public string Method, Url, ContentType, Time, Body;
        }

        /// <summary>
        /// Fires the request at a listener that answers with the given status, and returns what
        /// arrived.
        /// </summary>
        private static async Task<Received> Fire(HttpRequestSvc request, string path, int status, bool expectSuccess)
        {
            int port = TestContainer.FreePort();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            try
            {
                request.RequestInfo.URI = "http://127.0.0.1:" + port + path;
                // The context is awaited before the trigger because Trigger only completes once
                // the listener answers; awaiting the trigger first would wait for a response that
                // is never written.
                var context = listener.GetContextAsync();
                var trigger = request.Trigger();
                HttpListenerContext ctx = await context;
                var received = new Received
                {
                    Method = ctx.Request.HttpMethod,
                    Url = ctx.Request.RawUrl,
                    ContentType = ctx.Request.ContentType,
                    Time = ctx.Request.Headers["X-Time"],
                    Body = new StreamReader(ctx.Request.InputStream).ReadToEnd()
                };
                ctx.Response.StatusCode = status;
                ctx.Response.Close();
                // Both the return value and IsEnabled must match, so a 404 leaves the action
                // disabled while 200 and 204 enable it.
                Assert.Equal(expectSuccess, await trigger);
                Assert.Equal(expectSuccess, request.IsEnabled);
                return received;
            }
            finally
            {
                // Closing releases the prefix, so the port is freed even when an assert fails.
                listener.Close();
            }
        }

        private HttpRequestSvc Request(HttpRequestInfo.VerbType verb, string payload)
        {
            var request = (HttpRequestSvc)_container.Resolve<IDispatchSvc>(Resources._HttpRequestDispatch);
            request.RequestInfo.Verb = verb;
            request.RequestInfo.Payload = payload;
            return request;
        }

        [Fact]
        public async Task Post_carries_its_headers_and_payload()
        {
            var request = Request(HttpRequestInfo.VerbType.POST, "{\"relay\":2}");
            // The lines are split by CRLF and by bare LF here; the test expects X-Time to arrive
            // as 10:30, so a header is split at its first colon only.
            request.RequestInfo.Headers = "Content-Type: application/json; charset=utf-8\r\nAccept: text/plain\nX-Time: 10:30";

            Received got = await Fire(request, "/doors/open?id=7", 200, true);

            Assert.Equal("POST", got.Method);
            Assert.Equal("/doors/open?id=7", got.Url);
            // Only the media type is checked, so a changed charset part does not fail the test.
            Assert.StartsWith("application/json", got.ContentType);
            Assert.Equal("10:30", got.Time);
            Assert.Equal("{\"relay\":2}", got.Body);
        }

        [Theory]
        [InlineData("PATCH")]
        [InlineData("DELETE")]
        public async Task Patch_and_delete_carry_their_payload(string verb)
        {
            // Enum.Parse maps the theory's verb name, such as PATCH, onto VerbType.
            var type = (HttpRequestInfo.VerbType)Enum.Parse(typeof(HttpRequestInfo.VerbType), verb);
            Received got = await Fire(Request(type, "state=off"), "/relay", 204, true);

            Assert.Equal(verb, got.Method);
            Assert.Equal("state=off", got.Body);
        }

        [Fact]
        public async Task Not_found_fails_and_disables_the_action()
        {
            await Fire(Request(HttpRequestInfo.VerbType.GET, string.Empty), "/missing", 404, false);
        }

        [Fact]
        public async Task An_incomplete_uri_sends_nothing()
        {
            var request = Request(HttpRequestInfo.VerbType.GET, string.Empty);

            // URI was never set, so the request fails without contacting anything.
            Assert.False(await request.Trigger());
        }
    }
}
