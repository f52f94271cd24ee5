// Stand-in for the ASP.NET web server (Debian's xsp4 does not start on Debian's Mono 6.8): one request
// whose URL, client and local addresses and headers are given to it, served to System.Web as the
// request's server variables. Set HttpContext.Current = new HttpContext(request) to make it current.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Hosting;

namespace BELLERO.Stubs
{
    /// <summary>
    /// A web request made from a URL, the client's address, the server's local address and the
    /// request headers.
    /// </summary>
    public class StandInWorkerRequest : SimpleWorkerRequest
    {
        private readonly Uri _url;
        private readonly string _remoteAddress;
        private readonly string _localAddress;
        private readonly Dictionary<string, string> _headers;

        /// <summary>
        /// Initialize a request for <paramref name="url"/>, e.g. http://localhost:8080/page.aspx?id=1.
        /// The Host header is the URL's host and port unless <paramref name="headers"/> holds one.
        /// </summary>
        public StandInWorkerRequest(Uri url, string remoteAddress, string localAddress, IDictionary<string, string> headers, TextWriter output)
            : base("/", AppDomain.CurrentDomain.BaseDirectory, url.AbsolutePath.TrimStart('/'), url.Query.TrimStart('?'), output)
        {
            _url = url;
            _remoteAddress = remoteAddress;
            _localAddress = localAddress;
            _headers = new Dictionary<string, string>(headers, StringComparer.OrdinalIgnoreCase);
            if (!_headers.ContainsKey("Host"))
            {
                _headers["Host"] = url.Authority;
            }
        }

        public override string GetRemoteAddress() { return _remoteAddress; }

        public override string GetLocalAddress() { return _localAddress; }

        public override int GetLocalPort() { return _url.Port; }

        public override string GetServerName() { return _headers["Host"].Split(':')[0]; }

        public override string GetPathInfo() { return _url.AbsolutePath; }

        public override string GetKnownRequestHeader(int index)
        {
            return GetUnknownRequestHeader(GetKnownRequestHeaderName(index));
        }

        public override string GetUnknownRequestHeader(string name)
        {
            string value;
            return _headers.TryGetValue(name, out value) ? value : null;
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            return _headers.Where(h => GetKnownRequestHeaderIndex(h.Key) < 0)
                .Select(h => new[] { h.Key, h.Value }).ToArray();
        }
    }
}
