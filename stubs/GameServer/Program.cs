// Stand-in game server: the game's back end, played locally. ws://localhost:8322/PublicGatewayWS/
// answers the game's actions (protobuf messages of an action name and JSON text); http://localhost:8276/
// serves the api/ debug posts, the published sheets and the asset bundles. Settings: arguments
// --ws-port, --http-port, --seed, --lang-dir, or the environment variables GAME_SERVER_WS_PORT,
// GAME_SERVER_HTTP_PORT, GAME_SERVER_SEED, GAME_LANG_DIR; GAME_VERSION (supported versions,
// '|'-separated, default "1.0"), GAME_STATUS ("Online" or "Offline"), GAME_MIGRATE_DATE (yyyy-MM-dd);
// --next-match-minutes or GAME_NEXT_MATCH_MINUTES (the seeded club's next league match starts that many
// minutes after the server starts; negative: it began that long ago and is live).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace GameServer
{
    public static class Program
    {
        static World world;
        static Actions actions;
        static Sheets sheets;
        static readonly object gate = new object();

        public static void Main(string[] args)
        {
            string Setting(string arg, string env, string fallback)
            {
                int i = Array.IndexOf(args, "--" + arg);
                if (i >= 0 && i + 1 < args.Length) return args[i + 1];
                return Environment.GetEnvironmentVariable(env) is string v && v.Length > 0 ? v : fallback;
            }
            int wsPort = int.Parse(Setting("ws-port", "GAME_SERVER_WS_PORT", "8322"));
            int httpPort = int.Parse(Setting("http-port", "GAME_SERVER_HTTP_PORT", "8276"));
            string seedPath = Setting("seed", "GAME_SERVER_SEED", FindUp("stubs/GameServer/seed.json") ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
            string langDir = Setting("lang-dir", "GAME_LANG_DIR", FindUp("src/Resources/Languages") ?? "Languages");
            string versions = Setting("version", "GAME_VERSION", "1.0");
            string status = Setting("status", "GAME_STATUS", "Online");
            string migrate = Setting("migrate-date", "GAME_MIGRATE_DATE", DateTime.UtcNow.AddYears(10).ToString("yyyy-MM-dd"));

            var seed = JsonNode.Parse(File.ReadAllText(seedPath)).AsObject();
            world = new World(seed);
            if (int.TryParse(Setting("next-match-minutes", "GAME_NEXT_MATCH_MINUTES", ""), out int nextMatch))
            {
                var seeded = world.Accounts.Values.First();
                var next = seeded.League.Matches.Where(m => m.Time > World.Now && (m.HomeClub.ID == seeded.Team.Club.ID || m.AwayClub.ID == seeded.Team.Club.ID)).OrderBy(m => m.Time).First();
                next.Time = next.UTCTime = World.Now.AddMinutes(nextMatch);
            }
            actions = new Actions(world, langDir);
            sheets = new Sheets(seed, versions, status, migrate, httpPort);

            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = new string[0] });
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(o =>
            {
                o.ListenLocalhost(wsPort);
                o.ListenLocalhost(httpPort);
            });
            var app = builder.Build();
            app.UseWebSockets();
            app.Run(context => context.Connection.LocalPort == wsPort ? Socket(context) : Http(context));

            var account = seed["Account"];
            app.Lifetime.ApplicationStarted.Register(() =>
            {
                Console.WriteLine($"GameServer: listening on ws://localhost:{wsPort}/PublicGatewayWS/ and http://localhost:{httpPort}/ (seed {seedPath}, languages {langDir}, versions {versions}, {status})");
                Console.WriteLine($"GameServer: device {account["DeviceID"]}, user {account["UserID"]}, club {account["Club"]["ID"]}, squad {account["SquadID"]}");
            });
            app.Run();
        }

        static string FindUp(string relative)
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string path = Path.Combine(dir.FullName, relative);
                    if (File.Exists(path) || Directory.Exists(path)) return path;
                }
            return null;
        }

        static void Log(string line) => Console.WriteLine(DateTime.Now.ToString("HH:mm:ss ") + line);

        // ---------------------------------------------------------------- WebSocket

        static async Task Socket(HttpContext context)
        {
            if (context.Request.Path.Value?.TrimEnd('/') != "/PublicGatewayWS" || !context.WebSockets.IsWebSocketRequest)
            {
                context.Response.StatusCode = 404;
                Log($"WS   {context.Request.Path} -> 404");
                return;
            }
            using var socket = await context.WebSockets.AcceptWebSocketAsync();
            Log("WS   connection opened");
            var session = new Session();
            var buffer = new byte[64 * 1024];
            var message = new MemoryStream();
            while (socket.State == WebSocketState.Open)
            {
                WebSocketReceiveResult part;
                try { part = await socket.ReceiveAsync(buffer, CancellationToken.None); }
                catch (WebSocketException) { break; }
                if (part.MessageType == WebSocketMessageType.Close)
                {
                    await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                    break;
                }
                message.Write(buffer, 0, part.Count);
                if (!part.EndOfMessage) continue;
                byte[] reply = Answer(session, message.ToArray());
                message.SetLength(0);
                await socket.SendAsync(reply, WebSocketMessageType.Binary, true, CancellationToken.None);
            }
            Log("WS   connection closed");
        }

        static byte[] Answer(Session session, byte[] request)
        {
            string action = null, text;
            Dictionary<string, object> reply;
            lock (gate)
            {
                try
                {
                    Wire.Decode(request, out action, out string json);
                    var values = string.IsNullOrEmpty(json) ? new JsonObject() : JsonNode.Parse(json).AsObject();
                    reply = actions.Handle(session, action, values);
                }
                catch (Exception e)
                {
                    reply = Actions.Fail(e.GetType().Name + ": " + e.Message);
                }
                // Written while the world is held, since the reply shares the world's objects.
                text = JsonSerializer.Serialize(reply, World.Json);
            }
            Log($"WS   {action ?? "?"} -> IsSuccess={reply["IsSuccess"]} ({text.Length} chars)" + (reply.TryGetValue("Error", out var error) ? " " + ((Dictionary<string, object>)error)["Message"] : ""));
            return Wire.Encode(action ?? "Unknown", text);
        }

        // ---------------------------------------------------------------- HTTP

        static async Task Http(HttpContext context)
        {
            var request = context.Request;
            var response = context.Response;
            string path = request.Path.Value ?? "/";
            string what;
            if (path.StartsWith("/api/"))
            {
                var form = request.HasFormContentType ? await request.ReadFormAsync() : null;
                bool ok;
                lock (gate) ok = Api(path.Substring(5), form);
                what = "api";
                response.ContentType = "application/json";
                await response.WriteAsync(ok ? "{\"success\": true}" : "{\"success\": false}");
            }
            else if (path.StartsWith("/bundles/"))
            {
                var parts = path.Substring(9).Split('/');
                byte[] body = parts.Length == 3 ? Sheets.Bundle(parts[0], parts[1], parts[2]) : null;
                what = "bundle";
                if (body == null) response.StatusCode = 404;
                else
                {
                    response.ContentType = "application/octet-stream";
                    response.ContentLength = body.Length;
                    if (!HttpMethods.IsHead(request.Method)) await response.Body.WriteAsync(body);
                }
            }
            else
            {
                var (name, csv) = sheets.Find(path, request.Query["gid"].FirstOrDefault());
                what = name ?? "unknown";
                if (csv == null) response.StatusCode = 404;
                else
                {
                    byte[] body = Encoding.UTF8.GetBytes(csv);
                    response.ContentType = "text/csv; charset=utf-8";
                    response.ContentLength = body.Length;
                    if (!HttpMethods.IsHead(request.Method)) await response.Body.WriteAsync(body);
                }
            }
            Log($"HTTP {request.Method} {path}{request.QueryString} -> {response.StatusCode} {what}");
        }

        /// <summary>The debug posts: season start and end, and moving a match.</summary>
        static bool Api(string endpoint, IFormCollection form)
        {
            Account account = null;
            if (Guid.TryParse(form?["default_userID"].FirstOrDefault(), out var id)) world.Accounts.TryGetValue(id, out account);
            if (account == null) return false;
            switch (endpoint.TrimEnd('/').ToLowerInvariant())
            {
                case "season/start":
                    world.NewSeason(account, 1);
                    return true;
                case "season/end":
                    world.Settle(account);
                    account.Team.Club.Competitives.Remove(CompetitiveType.League);
                    account.League.Matches.Clear();
                    return true;
                case "match/changematchscheduletime":
                    var match = account.League.Matches.FirstOrDefault(m => m.ID.ToString() == form["MatchID"].FirstOrDefault());
                    if (match == null || world.Records.ContainsKey(match.ID)
                        || !DateTimeOffset.TryParseExact(form["Date"].FirstOrDefault(), "MM/dd/yyyy H:mm:ss zzz", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                        return false;
                    match.Time = match.UTCTime = World.Floor(date.UtcDateTime, TimeSpan.FromSeconds(1));
                    return true;
                default:
                    return true;
            }
        }
    }
}
