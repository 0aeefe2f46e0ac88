// Stand-in for Facebook.Unity (Facebook SDK, sign-in): Init succeeds; a login signs in the user that the
// settings FB_USER_ID and FB_USER_NAME name ("First Last"), and is cancelled when FB_USER_ID is unset;
// FB.API answers "me" queries with that name and picture queries with a blank texture of the asked size.
// Callbacks reach the game on the main thread, from the frame loop (Engine.Post).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public sealed class AccessToken
    {
        internal AccessToken(string userId, IEnumerable<string> permissions) { UserId = userId; Permissions = permissions.ToArray(); }
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; }
        public IEnumerable<string> Permissions { get; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        /// <summary>
        /// The onHideUnity callback is never called in this stub; the Facebook SDK calls it when
        /// its own screens hide or show the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            if (onInitComplete != null) Engine.Post(() => onInitComplete());
        }

        public static void ActivateApp() => Debug.Log("Facebook: app activated");

        /// <summary>
        /// The permissions list is only stored on the token here; the Facebook SDK shows its login
        /// dialog and grants what the user accepts.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            var id = Environment.GetEnvironmentVariable("FB_USER_ID");
            Result result;
            if (string.IsNullOrEmpty(id))
                result = new Result { Cancelled = true, RawResult = "{\"cancelled\":true}" };
            else
            {
                AccessToken.CurrentAccessToken = new AccessToken(id, permissions ?? new string[0]);
                result = new Result { RawResult = "{\"user_id\":\"" + id + "\"}" };
                result.ResultDictionary["user_id"] = id;
            }
            Debug.Log("Facebook: login " + (result.Cancelled ? "cancelled" : "as " + id));
            if (callback != null) Engine.Post(() => callback(result));
        }

        public static void LogOut() { AccessToken.CurrentAccessToken = null; }

        // "<id>/picture?...&width=W&height=H" gives a blank W x H texture; any other query gives the
        // signed-in user's id and names.
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            var result = new Result();
            if (!IsLoggedIn)
                result.Error = "no user is logged in";
            else if (query.Contains("/picture"))
                result.Texture = new Texture2D(QueryInt(query, "width"), QueryInt(query, "height"));
            else
            {
                var name = (Environment.GetEnvironmentVariable("FB_USER_NAME") ?? "").Trim();
                int space = name.IndexOf(' ');
                var first = space < 0 ? name : name.Substring(0, space);
                result.ResultDictionary["id"] = AccessToken.CurrentAccessToken.UserId;
                result.ResultDictionary["short_name"] = first;
                result.ResultDictionary["first_name"] = first;
                result.ResultDictionary["last_name"] = space < 0 ? "" : name.Substring(space + 1).Trim();
                result.RawResult = "{" + string.Join(",", result.ResultDictionary.Select(p => "\"" + p.Key + "\":\"" + p.Value + "\"")) + "}";
            }
            if (callback != null) Engine.Post(() => callback(result));
        }

        static int QueryInt(string query, string key)
        {
            int q = query.IndexOf('?');
            foreach (var pair in (q < 0 ? "" : query.Substring(q + 1)).Split('&'))
            {
                var kv = pair.Split('=');
                int value;
                if (kv.Length == 2 && kv[0] == key && int.TryParse(kv[1], out value)) return value;
            }
            return 1;
        }

        sealed class Result : ILoginResult, IGraphResult
        {
            public string Error { get; set; }
            public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object>();
            public string RawResult { get; set; } = "";
            public bool Cancelled { get; set; }
            public Texture2D Texture { get; set; }
            public override string ToString() => RawResult;
        }
    }
}
