using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A run of the game from its start, as the README's command does it: the stand-in game server, and the
    /// host's own scenes and touch commands.
    /// </summary>
    public abstract class HostSession : IDisposable
    {
        Process server;

        protected void Start(string deviceId, string version = "1.0", params string[] serverArgs)
        {
            var root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(SourceFile()), "../.."));
            var dll = Path.Combine(root, "stubs/GameServer/bin/Debug/net10.0/GameServer.dll");
            if (!File.Exists(dll)) Process.Start("dotnet", "build \"" + Path.Combine(root, "stubs/GameServer") + "\" -v q").WaitForExit();
            server = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" " + string.Join(" ", serverArgs))
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            server.OutputDataReceived += (s, e) => { };
            server.BeginOutputReadLine();
            server.BeginErrorReadLine();
            for (int i = 0; i < 100 && !Listening(8276); i++) System.Threading.Thread.Sleep(100);

            Engine.DataDir = NewDataDir();
            Engine.DeviceId = deviceId;
            Engine.Version = version;
            Relaunch();
        }

        /// <summary>An empty data folder of the game's own (a fresh install).</summary>
        protected static string NewDataDir() => Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

        /// <summary>The game started anew on the same device and data folder, as the player's next launch of the app.</summary>
        protected static void Relaunch()
        {
            Engine.Reset();
            Host.Program.Configure();
            Host.Scenes.Register();
            SceneManager.LoadScene("Splash");
        }

        static string SourceFile([System.Runtime.CompilerServices.CallerFilePath] string path = null) => path;

        /// <summary>A copy of the server's seed with its text changed (oldText to newText, in pairs), for a test's own world.</summary>
        protected static string Seed(params string[] changes)
        {
            var text = File.ReadAllText(Path.Combine(Path.GetDirectoryName(SourceFile()), "../../stubs/GameServer/seed.json"));
            for (int i = 0; i < changes.Length; i += 2) text = text.Replace(changes[i], changes[i + 1]);
            var seed = Path.Combine(Path.GetTempPath(), "seed-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(seed, text);
            return seed;
        }

        static bool Listening(int port)
        {
            try { using (new TcpClient("127.0.0.1", port)) return true; }
            catch (SocketException) { return false; }
        }

        protected static string Screen() => Host.Commands.Show();

        /// <summary>Runs frames in real time, as the player does, until cond holds.</summary>
        protected static bool Until(Func<bool> cond, float seconds)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                if (cond()) return true;
                Engine.Frame();
                System.Threading.Thread.Sleep(5);
            }
            return cond();
        }

        protected static bool InScene(string name) => SceneManager.GetActiveScene().name == name;

        /// <summary>The seeded account logs in (the server started with serverArgs) and the home page settles.</summary>
        protected void LogIn(params string[] serverArgs)
        {
            Start("standin-device", "1.0", serverArgs);
            Assert.True(Until(() => InScene("MainScene"), 90), "the log-in did not reach MainScene");
            Until(() => false, 3);
        }

        /// <summary>A command of the touch screen (README); its output, or "error: ..." when it could not be done.</summary>
        protected static string Touch(string command)
        {
            var output = new StringWriter();
            new Host.Commands(output).Execute(command);
            return output.ToString();
        }

        public void Dispose()
        {
            Engine.Reset();
            if (server != null && !server.HasExited) server.Kill();
            server?.WaitForExit();
        }

    }

    /// <summary>
    /// J1 (start-up checks and asset download) and J2 (connect, language check, log in) through the host's
    /// own scene setup against the stand-in game server, and the start-up's error paths.
    /// </summary>
    public class StartTests : HostSession
    {
        [Fact]
        public void KnownDeviceGoesThroughTheChecksAndLogsInToTheMainScene()
        {
            Start("standin-device");

            Assert.True(Until(() => InScene("Loading"), 60), "J1: the splash did not reach Loading");
            // The loading bar starts again from empty, and its first step after that is short of full.
            var bar = typeof(LoadingAssetPopup).GetField("bar", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            bool emptied = false;
            float? firstStep = null;
            Assert.True(Until(() =>
            {
                var popup = UnityEngine.Object.FindObjectOfType<LoadingAssetPopup>();
                float fill = popup != null ? ((UnityEngine.UI.Image)bar.GetValue(popup)).fillAmount : 0;
                if (fill == 0) emptied = true;
                else if (emptied && firstStep == null) firstStep = fill;
                return InScene("MainScene");
            }, 60), "J2: the log-in did not reach MainScene");
            Assert.InRange(firstStep ?? 1, 0.01f, 0.9f);
            Assert.True(Until(() => Screen().Contains("TopMenu/moneyValueText \"312,000\""), 10), Screen());
            Assert.True(Until(() => Screen().Contains("Home/HomeMatchPreviewContent/matchExistContent/homeTeamName \"Riverside Rovers\""), 10), "J4: " + Screen());
        }

        [Fact]
        public void UnknownDeviceIsShownTheRegisterPageAndRegistersAClub()
        {
            Start("device-" + Guid.NewGuid().ToString("N"));

            Assert.True(Until(() => RegisterPanel.Instance != null && RegisterPanel.Instance.isActiveAndEnabled, 90));
            Assert.True(InScene("Loading"));

            Until(() => false, 2);
            Touch("click RegisterPanel/RegisterNamePanel/nextButton");
            Assert.DoesNotContain("RegisterLocationPanel", Screen());
            Touch("type RegisterPanel/RegisterNamePanel/managerNameInputField Test Manager");
            Touch("click RegisterPanel/RegisterNamePanel/nextButton");
            Until(() => false, 1);
            Touch("type RegisterPanel/RegisterLocationPanel/nameInputField Test Eleven");
            Until(() => false, 1);
            Touch("click RegisterPanel/RegisterLocationPanel/registerButton");
            Assert.True(Until(() => InScene("MainScene"), 30), "J3: registering did not reach MainScene");
            Assert.Equal("Test Eleven", UserManager.Instance.ClubData.Name);
            Assert.Equal("Test Manager", UserManager.Instance.ClubData.ManagerName);
        }

        [Fact]
        public void SquadWithNoKeeperAndShortListsIsRepairedAtLogIn()
        {
            // No keeper, and four players left in the line-up for a batting list of one and a bowling list of one.
            var changes = new System.Collections.Generic.List<string> { "\"Regular\": \"Wicket Keeper\", \"PowerPlay\": \"Wicket Keeper\"", "\"Regular\": \"Deep Point\", \"PowerPlay\": \"Deep Point\"",
                "\"Batting\": [ 3, 4, 1, 5, 9, 7, 11, 6, 2, 8, 10 ]", "\"Batting\": [ 3 ]", "\"Bowling\": [ 2, 6, 8, 10, 11 ]", "\"Bowling\": [ 2 ]" };
            int reserve = 2;
            foreach (var position in new[] { "Cover", "Mid On", "Third Man", "Long Off", "Long On", "Deep Mid Wicket", "Fine Leg" })
                changes.AddRange(new[] { "\"Lineup\", \"Regular\": \"" + position + "\"", "\"Reserve" + reserve++ + "\", \"Regular\": \"" + position + "\"" });
            LogIn("--seed", Seed(changes.ToArray()));

            var squad = UserManager.Instance.SquadData;
            var lineUp = squad.LineUp.Where(u => u.Role == SquadRole.Lineup).ToList();
            Assert.Equal(4, lineUp.Count);
            var keeper = Assert.Single(lineUp, u => u.RegularLineUp == "Wicket Keeper");
            Assert.Equal(1, squad.GetPlayerData(keeper.PlayerID).ShirtNumber);
            Assert.Equal(lineUp.Select(u => u.PlayerID).OrderBy(id => id), squad.Batters.OrderBy(id => id));
            Assert.Equal(lineUp.Where(u => u != keeper).Select(u => u.PlayerID).OrderBy(id => id), squad.Bolwers.OrderBy(id => id));
        }

        [Fact]
        public void UnsupportedVersionAsksForAnUpdate()
        {
            Start("standin-device", version: "0.9");

            Assert.True(Until(() => Screen().Contains("Update Required"), 30), Screen());
            Until(() => false, 2);
            Assert.True(InScene("Splash"));
        }

        [Fact]
        public void OfflineSwitchShowsMaintenance()
        {
            Start("standin-device", "1.0", "--status", "Offline");

            Assert.True(Until(() => Screen().Contains("Maintenance"), 30), Screen());
            Until(() => false, 2);
            Assert.True(InScene("Splash"));
        }
    }
}
