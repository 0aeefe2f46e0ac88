/*
 * Drives the game through the host's touch commands and checks the match area by reading the
 * screen dump: the last finished match's report, its scoreboard tab, an away report from a fixture
 * row, the tabbed reports a fresh device gets after a relaunch, match previews and the league
 * standings. Each test logs in first, then taps paths and polls the screen with Until, whose last
 * argument is a time limit in seconds. A tap that works returns an empty string, which is why many
 * taps are asserted equal to "".
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>The match area from the start through the host: league standings, fixtures and match preview (J12) and match reports (J15).</summary>
    public class MatchJobTests : HostSession
    {
        [Fact]
        public void J15_LastReportShowsTheScoreTheServerHolds()
        {
            LogIn();
            // The home page's report card is read before the tap, so the popup's scores can be
            // checked against the same match data.
            var match = UnityEngine.Object.FindObjectOfType<HomeMatchReportContent>().matchData;
            Assert.True(match.MatchDone, "no finished match on the home page");

            Assert.DoesNotContain("error", Touch("click MainMenu/contentGroup/Home/HomeMatchReportContent/matchExistContent/matchReportButton"));
            // Only the text up to the slash after the score is matched: a HomeScore of 142 matches
            // "142/" whatever follows it.
            Assert.True(Until(() => Screen().Contains("MatchReportNewPopup/overviewContent/matchReportOverview/score_Home_Text \"" + match.HomeScore + "/"), 15), Screen());
            Assert.Contains("MatchReportNewPopup/overviewContent/matchReportOverview/score_Away_Text \"" + match.AwayScore + "/", Screen());
            Assert.DoesNotContain("MatchReportNewPopup/scoreboardContent/", Screen());

            // The scoreboard toggle swaps the content: its rows show and the overview is gone.
            Assert.DoesNotContain("error", Touch("click UIManager/canvas/MatchReportNewPopup/scoreboardToggle"));
            Assert.Contains("MatchReportNewPopup/scoreboardContent/matchReportScoreboard/content/scoreboardPlayerNode(Clone)/runsText", Screen());
            Assert.DoesNotContain("MatchReportNewPopup/overviewContent/", Screen());

            // This device also sees the report of an away match, from its fixture row.
            Touch("click UIManager/canvas/MatchReportNewPopup/closeButton");
            Touch("click MainMenu/fixture");
            // The lookahead keeps "/teamAwayName" out of the match, so the value is the bare row
            // path and can take "/result" or "/rowButton" after it.
            var awayRow = new System.Text.RegularExpressions.Regex(@"\S*MatchRowPrefab\(Clone\)(#\d+)?(?=/teamAwayName """ + UserManager.Instance.ClubData.Name + "\")");
            // Picks the first away row whose result is digits-dash-digits, such as "12-9"; it is
            // null while none shows, which Until polls for.
            System.Func<string, string> playedAwayRow = screen => awayRow.Matches(screen).Cast<System.Text.RegularExpressions.Match>().Select(m => m.Value)
                .FirstOrDefault(r => System.Text.RegularExpressions.Regex.IsMatch(screen, System.Text.RegularExpressions.Regex.Escape(r) + @"/result ""\d+-\d+"""));
            Assert.True(Until(() => playedAwayRow(Screen()) != null, 15), Screen());
            // The path is kept for the relaunch, where the same row must show again before it is
            // tapped.
            var row = playedAwayRow(Screen());
            Touch("click " + row + "/rowButton");
            Assert.True(Until(() => Screen().Contains("MatchReportNewPopup/overviewContent/"), 15), Screen());

            // The same account on a device that hasn't kept the reports the server has shown: the tabbed report.
            UnityEngine.StandIn.Engine.DataDir = NewDataDir();
            // The new data directory must be set before the relaunch, so the device starts with no
            // kept reports and opens the tabbed MatchReportPopup instead of MatchReportNewPopup.
            Relaunch();
            Assert.True(Until(() => InScene("MainScene"), 90), "the relaunch did not log in again");
            // A condition that never holds makes Until a plain wait of three seconds.
            Until(() => false, 3);
            const string tabbed = "UIManager/canvas/MatchReportPopup/";
            // The away match's first: it has no fans tab, and every tab and the close work.
            Touch("click MainMenu/fixture");
            Assert.True(Until(() => Screen().Contains(row + "/rowButton"), 15), Screen());
            Touch("click " + row + "/rowButton");
            // The first comment node's text shows that the report's content has filled in, not
            // just that the popup opened.
            Assert.True(Until(() => Screen().Contains(tabbed + "overviewReportContent/commentNode1/Text \""), 15), Screen());
            Assert.DoesNotContain(tabbed + "fansToggle", Screen());
            foreach (var tab in new[] { "hilightToggle", "statisticToggle", "tacticsToggle", "ratingsToggle" })
                Assert.Equal("", Touch("click " + tabbed + tab));
            Assert.Equal("", Touch("click " + tabbed + "closeButton"));
            // Then the home match's, with its own figures and its fans tab.
            Touch("click MainMenu/home");
            Assert.DoesNotContain("error", Touch("click MainMenu/contentGroup/Home/HomeMatchReportContent/matchExistContent/matchReportButton"));
            Assert.True(Until(() => Screen().Contains(tabbed + "overviewReportContent/commentNode1/Text \""), 15), Screen());
            Assert.Contains(tabbed + "fansToggle [toggle off]", Screen());
            Assert.Equal("", Touch("click " + tabbed + "hilightToggle"));
            // The highlights result joins both scores with a dash: 142 and 138 give "142-138".
            Assert.Contains(tabbed + "hilightsReportContent/resultText \"" + match.HomeScore + "-" + match.AwayScore + "\"", Screen());
            Assert.Equal("", Touch("click " + tabbed + "hilightsReportContent/inningTabs/secondInningToggle"));
            Assert.Contains(tabbed + "hilightsReportContent/hilightsTableContent/hilightsReportNode(Clone)", Screen());
            Assert.Equal("", Touch("click " + tabbed + "tacticsToggle"));
            // Each line-up row shows its player's shirt number.
            var rows = UnityEngine.Object.FindObjectsOfType<ReportPlayerNode>().Where(n => n.isActiveAndEnabled).ToList();
            Assert.NotEmpty(rows);
            // First throws if a row has no Text named playerNumber, which fails the test as well.
            Assert.All(rows, n => Assert.Matches("^\\d+$", n.GetComponentsInChildren<UnityEngine.UI.Text>().First(t => t.name == "playerNumber").text));
            Assert.Equal("", Touch("click " + tabbed + "tacticsReportContent/powerPlayButton"));
            Assert.True(Until(() => Screen().Contains(tabbed + "tacticsReportContent/StatusPopup/Text \"You're currently in REGULAR mode\""), 2), Screen());
            // After the mode button and the tabs, every shirt pawn must still hang under a parent.
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<PlayerPositionPawn>(), pawn => pawn.transform.parent == null);
        }

        [Fact]
        public void J12_StandingsShowTheSeededLeaguesClubs()
        {
            LogIn();
            // The captured group keeps its quotes, so it is appended to the overview path as the
            // screen prints it.
            var home = System.Text.RegularExpressions.Regex.Match(Screen(), "HomeMatchPreviewContent/matchExistContent/homeTeamName (\".*\")").Groups[1].Value;
            Assert.NotEmpty(home);
            Touch("click MainMenu/contentGroup/Home/HomeMatchPreviewContent/matchExistContent/matchPreviewButton");
            Assert.True(Until(() => Screen().Contains("MatchPreviewPopup/overviewContent/BatsmenStatBar/HomeText"), 15), Screen());
            Assert.Contains("MatchPreviewPopup/overviewContent/homeClubNameText " + home, Screen());
            // Its field shows both sides' shirts on the field's spots, and a mode button tells the mode.
            var field = UnityEngine.Object.FindObjectOfType<OverviewPreviewContent>().GetComponentInChildren<FieldArea>();
            // A shirt sits on a spot whose parent is the field; the null-conditional skips pawns
            // that have no parent.
            var shirts = UnityEngine.Object.FindObjectsOfType<PlayerPositionPawn>().Where(p => p.transform.parent?.parent == field.transform).ToList();
            // At least 11 shirts and one that is not the home side's show that both sides stand on
            // the field.
            Assert.True(shirts.Count >= 11 && shirts.Any(p => p.Team != PlayerPositionPawn.PlayerTeam.Home), shirts.Count + " shirts on the spots");
            Assert.Equal("", Touch("click UIManager/canvas/MatchPreviewPopup/overviewContent/powerPlayButton"));
            Assert.True(Until(() => Screen().Contains("MatchPreviewPopup/overviewContent/StatusPopup/Text \"You're currently in REGULAR mode\""), 2), Screen());
            Touch("click UIManager/canvas/MatchPreviewPopup/closeButton");
            // Closing the preview must leave no shirt pawn without a parent.
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<PlayerPositionPawn>(), pawn => pawn.transform.parent == null);

            Touch("click MainMenu/contentGroup/Home/HomeSeasonContent/leagueGroup/GoToLeagueButton");
            var clubs = new[] { "Riverside Rovers", "Harbour Hawks", "Valley Vipers", "Northgate Knights" };
            // The optional "#n" covers repeated clone names, so each of the four seeded clubs may
            // sit on any row.
            Assert.True(Until(() => clubs.All(c => System.Text.RegularExpressions.Regex.IsMatch(Screen(), @"standingNode\(Clone\)(#\d+)?/teamNameText """ + c + "\"")), 20), Screen());
        }

        [Fact]
        public void J12_AnUpcomingFixtureRowOpensItsMatchPreview()
        {
            LogIn();
            // First an upcoming match of two other clubs (league page): its preview hides the opponent tab.
            Touch("click MainMenu/league");
            var ours = UserManager.Instance.ClubData.Name;
            // Rows whose result reads "V" are upcoming; the lookahead again leaves the bare row
            // path.
            var others = new System.Text.RegularExpressions.Regex(@"\S*LeagueMatchContent/tableGroup/matchRow\(Clone\)(#\d+)?(?=/normalGroup/resultText ""V"")");
            Assert.True(Until(() => others.IsMatch(Screen()), 15), Screen());
            // First throws if every upcoming row on the league page involves our club.
            var other = others.Matches(Screen()).Cast<System.Text.RegularExpressions.Match>().Select(m => m.Value)
                .First(r => !Screen().Contains(r + "/teamHomeName \"" + ours + "\"") && !Screen().Contains(r + "/teamAwayName \"" + ours + "\""));
            Touch("click " + other + "/rowButton");
            Assert.True(Until(() => Screen().Contains("MatchPreviewPopup/overviewContent/awayClubNameText"), 15), Screen());
            // A match between two other clubs has no opponent tab; the club's own match, checked
            // below, shows it.
            Assert.DoesNotContain("MatchPreviewPopup/TabBar/opponentTab", Screen());
            Touch("click UIManager/canvas/MatchPreviewPopup/closeButton");

            // The next match is read before the fixture page, so the first upcoming row can be
            // checked against its home club.
            var next = MatchDataManager.Instance.NextMatch;
            Touch("click MainMenu/fixture");
            const string list = "MainMenu/contentGroup/Fixtures/MyFixtureView/m_Viewport/Container/";
            var upcoming = new System.Text.RegularExpressions.Regex(@"Container/(MatchRowPrefab\(Clone\)(#\d+)?)/result ""V""");
            Assert.True(Until(() => upcoming.IsMatch(Screen()), 15), Screen());
            Assert.Contains(list + "WeekRowPrefab(Clone)/weekText", Screen());

            var row = list + upcoming.Match(Screen()).Groups[1].Value;
            Assert.Contains(row + "/teamHomeName \"" + next.HomeClub.Name + "\"", Screen());
            Assert.DoesNotContain("error", Touch("click " + row + "/rowButton"));
            Assert.True(Until(() => Screen().Contains("MatchPreviewPopup/overviewContent/awayClubNameText \"" + next.AwayClub.Name + "\""), 15), Screen());
            Assert.Contains("MatchPreviewPopup/TabBar/opponentTab [toggle off]", Screen());

            // Later requests are answered: the finance page fills in.
            Touch("click UIManager/canvas/MatchPreviewPopup/closeButton");
            Touch("click MainMenu/finance");
            // A digit right after the quote shows that the balance arrived from a later request.
            Assert.True(Until(() => System.Text.RegularExpressions.Regex.IsMatch(Screen(), "FinanceOverviewContent/currentBalanceText \"\\d"), 15), Screen());
        }
    }
}
