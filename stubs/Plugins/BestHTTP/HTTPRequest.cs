// Stand-in for BestHTTP (HTTP client plug-in): HTTPRequest over HttpClient, with url-encoded forms.
// The finished callback reaches the game on the main thread, from the frame loop (Engine.Post);
// the response is null when the request could not be made, as BestHTTP reports a failed request.
// The URL goes through the host map (HostMap.Rewrite), as the engine's UnityWebRequest does.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using BestHTTP.Forms;
using UnityEngine;
using UnityEngine.StandIn;

namespace BestHTTP
{
    public enum HTTPMethods { Get, Post }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    /// <summary>
    /// The response carries only the body; BestHTTP's HTTPResponse also exposes StatusCode,
    /// IsSuccess and the headers, so here an error page and a success look alike.
    /// </summary>
    public sealed class HTTPResponse
    {
        internal HTTPResponse(byte[] data) { Data = data; }
        public byte[] Data { get; }
        public string DataAsText => Data == null ? null : Encoding.UTF8.GetString(Data);
    }

    public sealed class HTTPRequest
    {
        static readonly HttpClient client = new HttpClient();

        readonly Uri uri;
        readonly HTTPMethods method;
        readonly OnRequestFinishedDelegate callback;
        readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        HTTPFormBase form;

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback) { }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            this.uri = uri;
            method = methodType;
            this.callback = callback;
        }

        public void SetHeader(string name, string value)
        {
            headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public void SetForm(HTTPFormBase form) { this.form = form; }

        public HTTPRequest Send()
        {
            var message = new HttpRequestMessage(method == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, HostMap.Rewrite(uri));
            if (form != null)
                message.Content = new ByteArrayContent(form.GetData());
            foreach (var h in headers)
            {
                if (message.Headers.TryAddWithoutValidation(h.Key, h.Value) || message.Content == null) continue;
                message.Content.Headers.Remove(h.Key);
                message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            Task.Run(async () =>
            {
                HTTPResponse response = null;
                try
                {
                    using (var reply = await client.SendAsync(message).ConfigureAwait(false))
                        response = new HTTPResponse(await reply.Content.ReadAsByteArrayAsync().ConfigureAwait(false));
                }
                catch (Exception e)
                {
                    Debug.LogWarning("HTTPRequest " + uri + " failed: " + e.GetBaseException().Message);
                }
                Engine.Post(() => callback?.Invoke(this, response));
            });
            return this;
        }
    }
}
