// Stand-in for UnityEngine.Networking (Unity engine): UnityWebRequest does real HTTP with HttpClient, each URL
// passed through the host map (StandIn/HostMap.cs). Send()/SendWebRequest() start the request; it completes on
// the main thread at the start of a later frame (Engine.Post), so a coroutine can yield the operation or poll
// isDone. isError is a network failure (no answer); an HTTP error status sets responseCode and error.
// GetAssetBundle's handler makes an AssetBundle from the body (see Resources.cs) and, on success, Caching
// remembers the (url, version) pair.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Caching
    {
        static readonly HashSet<(string, uint)> cached = new HashSet<(string, uint)>();
        public static bool IsVersionCached(string url, int version) { lock (cached) return cached.Contains((url, (uint)version)); }
        internal static void Remember(string url, uint version) { lock (cached) cached.Add((url, version)); }
        internal static void Clear() { lock (cached) cached.Clear(); }
        public static bool ClearCache() { Clear(); return true; }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] body = new byte[0];
        public byte[] data => body;
        public string text => System.Text.Encoding.UTF8.GetString(body);
        internal virtual void Received() { }
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        readonly string url; readonly uint version;
        AssetBundle bundle;
        public DownloadHandlerAssetBundle(string url, uint crc) : this(url, 0, crc) { }
        /// <summary>
        /// The crc argument is ignored in this stub, so the body is never checked against a
        /// checksum, unlike Unity, which fails the download when a nonzero CRC does not match.
        /// </summary>
        public DownloadHandlerAssetBundle(string url, uint version, uint crc) { this.url = url; this.version = version; }
        public AssetBundle assetBundle => bundle;
        internal override void Received()
        {
            bundle = AssetBundle.FromBytes(body);
            bundle.name = url.Split('?')[0].Split('/').Last();
            if (version != 0) Caching.Remember(url, version);
        }
        public static AssetBundle GetContent(UnityWebRequest www) =>
            www.isDone && www.responseCode >= 200 && www.responseCode < 300 ? (www.downloadHandler as DownloadHandlerAssetBundle)?.bundle : null;
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
        Dictionary<string, string> responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        HttpContent content;
        UnityWebRequestAsyncOperation operation;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public int timeout { get; set; }
        public bool isDone { get; private set; }
        public bool isError => isNetworkError;
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;
        public string error { get; private set; }
        public long responseCode { get; private set; }
        /// <summary>
        /// In this stub progress jumps straight from 0 to 1 when the request finishes, while Unity
        /// reports the fraction received so far.
        /// </summary>
        public float downloadProgress => isDone ? 1f : 0f;
        public ulong downloadedBytes => (ulong)(downloadHandler?.body.Length ?? 0);

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        public static UnityWebRequest Head(string uri) => new UnityWebRequest(uri, "HEAD") { downloadHandler = new DownloadHandlerBuffer() };
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields) =>
            new UnityWebRequest(uri, "POST") { downloadHandler = new DownloadHandlerBuffer(), content = new FormUrlEncodedContent(formFields) };
        public static UnityWebRequest GetAssetBundle(string uri) => GetAssetBundle(uri, 0u, 0u);
        public static UnityWebRequest GetAssetBundle(string uri, uint crc) => GetAssetBundle(uri, 0u, crc);
        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc) =>
            new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerAssetBundle(uri, version, crc) };

        public void SetRequestHeader(string name, string value) => requestHeaders[name] = value;
        public string GetResponseHeader(string name) => responseHeaders.TryGetValue(name, out var v) ? v : null;
        public Dictionary<string, string> GetResponseHeaders() => isDone ? new Dictionary<string, string>(responseHeaders) : null;

        public UnityWebRequestAsyncOperation SendWebRequest() => Send();
        public UnityWebRequestAsyncOperation Send()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be altered");
            operation = new UnityWebRequestAsyncOperation { webRequest = this };
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri))
            {
                Engine.Post(() => Finish(0, null, null, null, "Malformed URL"));
                return operation;
            }
            var target = HostMap.Rewrite(uri);
            var message = new HttpRequestMessage(new HttpMethod(method), target) { Content = content };
            foreach (var h in requestHeaders) message.Headers.TryAddWithoutValidation(h.Key, h.Value);
            var cts = timeout > 0 ? new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new System.Threading.CancellationTokenSource();
            Engine.Track(Task.Run(async () =>
            {
                try
                {
                    using (var response = await client.SendAsync(message, cts.Token).ConfigureAwait(false))
                    {
                        var body = method == "HEAD" ? new byte[0] : await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        foreach (var h in response.Headers.Concat(response.Content.Headers)) headers[h.Key] = string.Join(", ", h.Value);
                        var code = (long)response.StatusCode;
                        var reason = response.ReasonPhrase;
                        Engine.Post(() => Finish(code, reason, headers, body, null));
                    }
                }
                catch (Exception e)
                {
                    var msg = e is TaskCanceledException ? "Request timeout" : (e.InnerException ?? e).Message;
                    Engine.Post(() => Finish(0, null, null, null, msg));
                }
            }));
            return operation;
        }

        void Finish(long code, string reason, Dictionary<string, string> headers, byte[] body, string networkError)
        {
            if (networkError != null) { isNetworkError = true; error = networkError; }
            else
            {
                responseCode = code;
                responseHeaders = headers;
                if (code >= 400) error = $"HTTP/1.1 {code} {reason}";
                if (downloadHandler != null)
                {
                    downloadHandler.body = body;
                    if (code < 400) downloadHandler.Received();
                }
            }
            isDone = true;
            operation.Complete();
        }

        /// <summary>
        /// Abort does nothing in this stub: the request keeps running and completes as usual,
        /// unlike Unity, which stops it and reports it as aborted.
        /// </summary>
        public void Abort() { }
        public void Dispose() { }
    }
}
