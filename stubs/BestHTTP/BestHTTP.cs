// Replacement of BestHTTP: HTTPRequest/HTTPResponse over HttpClient, a response cache, basic-auth credentials, and the
// shared Transport that every HTTP call of the game goes through (through the HTTP_PROXY server when it is set).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using BestHTTP.Authentication;
using BestHTTP.Caching;
using UnityEngine;

namespace BestHTTP
{
    /// <summary>
    /// The one HTTP client. With HTTP_PROXY set (read at each request), every request goes through that proxy and
    /// https:// is sent as http://; without it only loopback addresses are reached, anything else fails.
    /// </summary>
    public static class Transport
    {
        static readonly object gate = new object();
        static HttpClient client;
        static string clientProxy;

        static HttpClient Client(string proxy)
        {
            lock (gate)
            {
                if (client == null || clientProxy != proxy)
                {
                    var handler = new SocketsHttpHandler { UseProxy = proxy != null };
                    if (proxy != null) handler.Proxy = new WebProxy(proxy);
                    client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(30) };
                    clientProxy = proxy;
                }
                return client;
            }
        }

        public static string Proxy
        {
            get { string p = Environment.GetEnvironmentVariable("HTTP_PROXY"); return string.IsNullOrEmpty(p) ? null : p; }
        }

        /// <summary>Sends one request (form fields as a form-urlencoded body); user-info in the URL becomes basic auth.</summary>
        public static async Task<(int status, byte[] body)> Send(string method, string url, IEnumerable<KeyValuePair<string, string>> form,
                                                                string basicUser, string basicPassword)
        {
            string proxy = Proxy;
            var b = new UriBuilder(new Uri(url));
            if (!string.IsNullOrEmpty(b.UserName) && basicUser == null)
            {
                basicUser = Uri.UnescapeDataString(b.UserName);
                basicPassword = Uri.UnescapeDataString(b.Password);
            }
            b.UserName = b.Password = "";
            if (proxy != null && b.Scheme == "https") { bool defaultPort = b.Port == 443; b.Scheme = "http"; if (defaultPort) b.Port = -1; }
            if (proxy == null && !b.Uri.IsLoopback) throw new HttpRequestException("No network: HTTP_PROXY is not set (" + b.Host + ")");
            // A host under the reserved .invalid domain never resolves, as on a device; the proxy is not asked.
            if (b.Host.EndsWith(".invalid")) throw new HttpRequestException("No such host is known (" + b.Host + ")");
            using (var msg = new HttpRequestMessage(new HttpMethod(method), b.Uri))
            {
                if (form != null) msg.Content = new FormUrlEncodedContent(form);
                if (basicUser != null)
                    msg.Headers.Authorization = new AuthenticationHeaderValue("Basic",
                        Convert.ToBase64String(Encoding.UTF8.GetBytes(basicUser + ":" + basicPassword)));
                using (HttpResponseMessage resp = await Client(proxy).SendAsync(msg).ConfigureAwait(false))
                    return ((int)resp.StatusCode, await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false));
            }
        }

        /// <summary>Sends on a background task with the request marked in flight; the reply (status, body, or the
        /// exception) comes back on the main loop.</summary>
        public static void Request(string method, string url, IEnumerable<KeyValuePair<string, string>> form, string basicUser,
                                   string basicPassword, Action<int, byte[], Exception> onMainLoop)
        {
            Scenes.BeginRequest();
            Task.Run(async () =>
            {
                int status = 0; byte[] body = null; Exception error = null;
                try { (status, body) = await Send(method, url, form, basicUser, basicPassword).ConfigureAwait(false); }
                catch (Exception e) { error = e; }
                Scenes.EndRequest(() => onMainLoop(status, body, error));
            });
        }

        /// <summary>POSTs form fields; calls back on the main loop with (2xx and no exception, body text or error text).</summary>
        public static void Post(string url, IEnumerable<KeyValuePair<string, string>> form, Action<bool, string> onMainLoop)
        {
            Request("POST", url, form, null, null, (status, body, error) =>
            {
                string text = error != null ? error.Message : Encoding.UTF8.GetString(body);
                onMainLoop(error == null && status >= 200 && status < 300, text);
            });
        }
    }

    public enum HTTPMethods { Get, Head, Post, Put, Delete, Patch }
    public enum HTTPRequestStates { Initial, Queued, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    /// <summary>One request; yieldable from a coroutine (waits while it is in flight; sends it first if not sent yet).</summary>
    public class HTTPRequest : IEnumerator
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        readonly bool methodGiven;

        public Uri Uri { get; private set; }
        public HTTPMethods MethodType { get; set; }
        public OnRequestFinishedDelegate Callback { get; set; }
        public Credentials Credentials { get; set; }
        public HTTPRequestStates State { get; private set; }
        public HTTPResponse Response { get; private set; }
        public Exception Exception { get; private set; }

        public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get, null) { methodGiven = false; }
        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback) { methodGiven = false; }
        public HTTPRequest(Uri uri, HTTPMethods method, OnRequestFinishedDelegate callback)
        {
            Uri = uri; MethodType = method; Callback = callback; methodGiven = true;
        }

        public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value)); }

        public HTTPRequest Send()
        {
            if (State != HTTPRequestStates.Initial) return this;
            State = HTTPRequestStates.Processing;
            HTTPMethods method = fields.Count > 0 && !methodGiven ? HTTPMethods.Post : MethodType;
            string url = Uri.AbsoluteUri;
            Transport.Request(method.ToString().ToUpperInvariant(), url, fields.Count > 0 ? fields : null,
                Credentials?.UserName, Credentials?.Password, (status, body, error) =>
                {
                    if (error != null) { Exception = error; State = HTTPRequestStates.Error; }
                    else
                    {
                        Response = new HTTPResponse(url, status, body);
                        State = HTTPRequestStates.Finished;
                        if (method == HTTPMethods.Get && Response.IsSuccess) HTTPCacheService.Store(url, status, body);
                    }
                    Callback?.Invoke(this, Response);
                });
            return this;
        }

        public void Dispose() { }

        public object Current { get { return null; } }
        public bool MoveNext()
        {
            if (State == HTTPRequestStates.Initial) Send();
            return State == HTTPRequestStates.Processing;
        }
        public void Reset() { }
    }

    public class HTTPResponse
    {
        readonly string url;
        Texture2D texture;

        public int StatusCode { get; private set; }
        public byte[] Data { get; private set; }
        public bool IsSuccess { get { return StatusCode >= 200 && StatusCode < 300; } }
        public string DataAsText { get { return Data == null ? null : Encoding.UTF8.GetString(Data); } }

        internal HTTPResponse(string url, int status, byte[] data) { this.url = url; StatusCode = status; Data = data ?? new byte[0]; }

        /// <summary>A placeholder texture named after the URL, sized from the PNG header when the data is a PNG.</summary>
        public Texture2D DataAsTexture2D
        {
            get
            {
                if (texture != null) return texture;
                byte[] d = Data;
                bool png = d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G';
                texture = png ? new Texture2D(BigEndian(d, 16), BigEndian(d, 20)) : new Texture2D(64, 64);
                texture.name = url;
                return texture;
            }
        }
        static int BigEndian(byte[] d, int at) { return d[at] << 24 | d[at + 1] << 16 | d[at + 2] << 8 | d[at + 3]; }

        public void Dispose() { }
    }
}

namespace BestHTTP.Caching
{
    /// <summary>Successful GET responses already fetched, by URL.</summary>
    public static class HTTPCacheService
    {
        static readonly Dictionary<string, (int status, byte[] body)> cache = new Dictionary<string, (int, byte[])>();

        internal static void Store(string url, int status, byte[] body) { lock (cache) cache[url] = (status, body); }

        public static HTTPResponse GetFullResponse(HTTPRequest request)
        {
            string url = request.Uri.AbsoluteUri;
            lock (cache) return cache.TryGetValue(url, out var r) ? new HTTPResponse(url, r.status, r.body) : null;
        }
    }
}

namespace BestHTTP.Authentication
{
    public class Credentials
    {
        public string UserName { get; private set; }
        public string Password { get; private set; }
        public Credentials(string userName, string password) { UserName = userName; Password = password; }
    }
}
