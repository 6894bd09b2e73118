/*
 * Tests RestClient's HTTP handling against an HttpListener on a free loopback port that the
 * constructor starts and a background loop serves. Each test sets `_status` and `_body` before
 * calling the client. `Serve` replies to every request with those two values and records the
 * Authorization header it received. The constructor also writes the base URL and the token
 * "token-1" to SecureStorage, and the tests expect the client to send that token. `Dispose` closes
 * the listener, which ends the serving loop.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.Dtos;
using DaltaLio.RestApiClient;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static DaltaLio.Helpers.Enums.CustomerEnum;

namespace DaltaLio.Tests
{
    /// <summary>
    /// RestClient against a listener on 127.0.0.1 that answers each request with a set status and
    /// body, and keeps the last request's authorization header.
    /// </summary>
    public class RestClientTests : IDisposable
    {
        /// <summary>
        /// Shared by the constructor, `Serve` and `Dispose`; once `Dispose` closes it, the pending
        /// `GetContextAsync` throws and `Serve` returns.
        /// </summary>
        readonly HttpListener _listener = new HttpListener();
        readonly string _url;
        /// <summary>
        /// Read by `Serve` on every request, so a value set before a call applies to the next
        /// response; the defaults are 200 with an empty body.
        /// </summary>
        HttpStatusCode _status = HttpStatusCode.OK;
        string _body = "";
        /// <summary>
        /// Overwritten on each request, so it only ever holds the last request's header, or null
        /// when that request had none.
        /// </summary>
        string _authorization;

        public RestClientTests()
        {
            // Binding to port 0 lets the system pick a free port; stopping the probe releases it
            // so the HttpListener can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _url = $"http://127.0.0.1:{port}";
            _listener.Prefixes.Add(_url + "/");
            _listener.Start();
            // Not awaited: the loop keeps running in the background until the listener closes.
            Task.Run(Serve);

            // The folder name carries the port, so two instances listening on different ports get
            // different folders.
            StandIn.DataFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "daltalio-restclient-" + port);
            Constants.APP_CUSTOMER = CustomerEnumType.DaltaLio;
            // The waits block until both values are stored, before any test issues a request.
            SecureStorage.SetAsync("base_url", _url).Wait();
            SecureStorage.SetAsync("oauth_token", "token-1").Wait();
        }

        async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                // The header indexer gives null when the request carried no Authorization header.
                _authorization = context.Request.Headers["Authorization"];
                // The status is set before the body is written, because the headers go out with
                // the first bytes; `Close` then completes the response.
                context.Response.StatusCode = (int)_status;
                var bytes = Encoding.UTF8.GetBytes(_body);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose() => _listener.Close();

        [Fact]
        public async Task ReadsTheEnvelopeAndSendsTheStoredBearerToken()
        {
            // The extra "unknown" field checks that deserialising the envelope tolerates
            // properties it does not map.
            _body = "{\"data\":[\"A\",\"B\"],\"message\":\"ok\",\"success\":true,\"unknown\":1}";

            var response = await new RestClient().GetGenericAsync<BaseResponse<string[]>>("/menus/databases");

            Assert.True(response.Success);
            Assert.Equal(new[] { "A", "B" }, response.Data);
            Assert.Equal("ok", response.Message);
            // The stored token must reach the server with the lowercase "bearer " prefix.
            Assert.Equal("bearer token-1", _authorization);
        }

        [Fact]
        public async Task ServerErrorsAndUnreadableBodiesThrowWithTheirMessages()
        {
            _status = HttpStatusCode.InternalServerError;
            _body = "{\"data\":null,\"message\":\"boom\",\"success\":false}";
            // For a 500 the expected exception message is the fixed generic text, not the
            // envelope's "boom".
            var serverError = await Assert.ThrowsAsync<TypeLoadException>(() => new RestClient().PostGenericAsync<BaseResponse<string>>("/feedbacks", new { }));
            Assert.Equal("Something went wrong. Please try again.", serverError.Message);

            _status = HttpStatusCode.NotFound;
            _body = "<html>not found</html>";
            // A non-JSON 404 body cannot be read as an envelope, so the expected message is
            // BASE_ERROR_MESSAGE followed by the reason phrase "Not Found".
            var unreadable = await Assert.ThrowsAsync<TypeLoadException>(() => new RestClient().PutGenericAsync<BaseResponse<string>>("/nowhere", null));
            Assert.Equal(StringConstants.BASE_ERROR_MESSAGE + "Not Found", unreadable.Message);
        }

        [Fact]
        public async Task UnauthorizedAnnouncesTheExpiredSessionInsteadOfThrowing()
        {
            _status = HttpStatusCode.Unauthorized;
            _body = "";
            var expired = 0;
            var subscriber = new object();
            // The new object serves only as the subscriber identity for `Unsubscribe`; Interlocked
            // keeps the count correct if the message is delivered on another thread.
            MessagingCenter.Subscribe<RestClient, string>(subscriber, "SessionExpired", (sender, arg) => Interlocked.Increment(ref expired));
            try
            {
                var response = await new RestClient().DeleteGenericAsync<BaseResponse<string>>("/ess/teams/1");

                // A 401 yields a null result instead of an exception, and exactly one
                // SessionExpired message.
                Assert.Null(response);
                Assert.Equal(1, expired);
            }
            finally
            {
                // MessagingCenter is static, so the subscription is removed even when an assertion
                // fails, and it cannot count messages in later tests.
                MessagingCenter.Unsubscribe<RestClient, string>(subscriber, "SessionExpired");
            }
        }
    }
}
