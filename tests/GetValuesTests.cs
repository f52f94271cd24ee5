using System;
using System.IO;
using System.Linq;
using System.Web;
using BELLERO.GlobalUtilities.Utilities;
using BELLERO.Stubs;
using Xunit;

namespace BELLERO.Tests
{
    /// <summary>
    /// Runs GetValues in an AppDomain of its own, as a web application runs: on Mono, touching
    /// System.Web switches ConfigurationManager to ASP.NET's configuration, which would hide the
    /// test assembly's SaltValue from the crypto tests in this domain.
    /// </summary>
    public class GetValuesTests : IDisposable
    {
        public class WebApplication : MarshalByRefObject
        {
            /// <summary>Serves one request through the stand-in and returns what GetValues reads from it.</summary>
            public string[] Serve(string url, string remoteAddress, params string[] headerNamesAndValues)
            {
                // Arguments alternate name and value; integer halving drops an unpaired last name,
                // and a repeated name makes ToDictionary throw.
                var headers = Enumerable.Range(0, headerNamesAndValues.Length / 2)
                    .ToDictionary(i => headerNamesAndValues[2 * i], i => headerNamesAndValues[2 * i + 1]);
                // The response output goes to a StringWriter that nothing reads.
                HttpContext.Current = new HttpContext(new StandInWorkerRequest(new Uri(url), remoteAddress, "127.0.0.1", headers, new StringWriter()));
                try
                {
                    return new[]
                    {
                        new GetValues().getIPAddress(), GetValues.getQueryString(), GetValues.IsLocalHost().ToString(),
                        GetValues.getServerName(), GetValues.getPathInfo(), GetValues.getUserAgent(),
                        GetValues.getLocalIpAddress(), GetValues.getPort()
                    };
                }
                finally
                {
                    // Clearing the context in finally keeps one call's request from leaking into
                    // the next call made in the same domain.
                    HttpContext.Current = null;
                }
            }

            /// <summary>Counts the GetValues calls that throw while no request is current.</summary>
            public int CallsThatThrowWithoutRequest()
            {
                HttpContext.Current = null;
                Func<object>[] calls =
                {
                    () => new GetValues().getIPAddress(), GetValues.getQueryString, () => GetValues.IsLocalHost(),
                    GetValues.getServerName, GetValues.getPathInfo, GetValues.getUserAgent, GetValues.getLocalIpAddress, GetValues.getPort
                };
                // Each call counts once if it throws anything; the test expects all eight to
                // throw.
                return calls.Count(call => { try { call(); return false; } catch (Exception) { return true; } });
            }
        }

        /// <summary>
        /// Copying this domain's setup gives the new domain the same base directory and
        /// configuration file, so it can load the test assembly and the stubs.
        /// </summary>
        private readonly AppDomain _domain = AppDomain.CreateDomain("web", null, AppDomain.CurrentDomain.SetupInformation);
        private readonly WebApplication _app;

        public GetValuesTests()
        {
            // The returned object is a proxy: Serve and the count run inside the new domain, and
            // their results are copied back.
            _app = (WebApplication)_domain.CreateInstanceAndUnwrap(typeof(WebApplication).Assembly.FullName, typeof(WebApplication).FullName);
        }

        public void Dispose()
        {
            AppDomain.Unload(_domain);
        }

        [Fact]
        public void ReadsEveryDetailOfTheCurrentRequest()
        {
            // The client address is expected from X-Forwarded-For rather than the remote address
            // argument, the port 8080 from the URL, and the query string as '?' plus the
            // QUERYSTRING parameter's value.
            string[] values = _app.Serve("http://localhost:8080/app/page.aspx?QUERYSTRING=id=5", "10.0.0.7",
                "X-Forwarded-For", "203.0.113.9", "User-Agent", "TestAgent/1.0");

            Assert.Equal(new[] { "203.0.113.9", "?id=5", "True", "localhost", "/app/page.aspx", "TestAgent/1.0", "127.0.0.1", "8080" }, values);
        }

        [Fact]
        public void ClientAddress_FallsBackToRemoteAddrAndIsCutTo35Characters()
        {
            string forwarded = "198.51.100.1, 198.51.100.2, 198.51.100.3";

            Assert.Equal("10.0.0.7", _app.Serve("http://localhost/", "10.0.0.7")[0]);
            // The forwarded list is 40 characters long, three addresses with separators; only its
            // first 35 characters are expected, which cuts the third address part way.
            Assert.Equal(forwarded.Substring(0, 35), _app.Serve("http://localhost/", "10.0.0.7", "X-Forwarded-For", forwarded)[0]);
        }

        [Fact]
        public void IsLocalHost_IsFalseForAnotherServerName()
        {
            string[] values = _app.Serve("http://www.example.org/page.aspx?a=1", "10.0.0.7");

            // A server name other than localhost makes IsLocalHost false, and with no QUERYSTRING
            // parameter the query is expected without a leading '?'.
            Assert.Equal("False", values[2]);
            Assert.Equal("a=1", values[1]);
        }

        [Fact]
        public void WithoutCurrentRequest_EveryCallThrows()
        {
            Assert.Equal(8, _app.CallsThatThrowWithoutRequest());
        }
    }
}
