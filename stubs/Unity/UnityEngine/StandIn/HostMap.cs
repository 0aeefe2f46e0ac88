// Stand-in for the device's hosts file (host contract): GAME_HOST_MAP, a comma list of
// `outsidehost=127.0.0.1:port`, sends requests for an outside host to a local address. UnityWebRequest and the
// BestHTTP stand-in pass every URL through Rewrite. A rewritten https/wss URL becomes http/ws (the local
// servers speak plain HTTP); path and query are kept.
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    public static class HostMap
    {
        /// <summary>Outside host name → local "host:port" (or "host").</summary>
        public static readonly Dictionary<string, string> Map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        static HostMap() { Parse(Environment.GetEnvironmentVariable("GAME_HOST_MAP")); }

        /// <summary>Adds the entries of a `host=addr:port,host2=addr:port` list.</summary>
        public static void Parse(string spec)
        {
            if (string.IsNullOrEmpty(spec)) return;
            foreach (var entry in spec.Split(','))
            {
                var kv = entry.Split(new[] { '=' }, 2);
                if (kv.Length == 2 && kv[0].Trim().Length > 0) Map[kv[0].Trim()] = kv[1].Trim();
            }
        }

        public static Uri Rewrite(Uri uri)
        {
            if (uri == null || !uri.IsAbsoluteUri || !Map.TryGetValue(uri.Host, out var target)) return uri;
            var b = new UriBuilder(uri);
            var colon = target.LastIndexOf(':');
            if (colon > 0 && int.TryParse(target.Substring(colon + 1), out var port)) { b.Host = target.Substring(0, colon); b.Port = port; }
            else { b.Host = target; b.Port = -1; }
            if (b.Scheme == "https") b.Scheme = "http";
            else if (b.Scheme == "wss") b.Scheme = "ws";
            if (colon <= 0) b.Port = -1;
            return b.Uri;
        }

        public static string Rewrite(string url) => Uri.TryCreate(url, UriKind.Absolute, out var u) ? Rewrite(u).AbsoluteUri : url;
    }
}
