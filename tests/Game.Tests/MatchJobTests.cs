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
            var match = UnityEngine.Object.FindObjectOfType<HomeMatchReportContent>().matchData;
            Assert.True(match.MatchDone, "no finished match on the home page");

            Assert.DoesNotContain("error", Touch("click MainMenu/contentGroup/Home/HomeMatchReportContent/matchExistContent/matchReportButton"));
            Assert.True(Until(() => Screen().Contains("MatchReportNewPopup/overviewContent/matchReportOverview/score_Home_Text \"" + match.HomeScore + "/"), 15), Screen());
            Assert.Contains("MatchReportNewPopup/overviewContent/matchReportOverview/score_Away_Text \"" + match.AwayScore + "/", Screen());
            Assert.DoesNotContain("MatchReportNewPopup/scoreboardContent/", Screen());

            Assert.DoesNotContain("error", Touch("click UIManager/canvas/MatchReportNewPopup/scoreboardToggle"));
            Assert.Contains("MatchReportNewPopup/scoreboardContent/matchReportScoreboard/content/scoreboardPlayerNode(Clone)/runsText", Screen());
            Assert.DoesNotContain("MatchReportNewPopup/overviewContent/", Screen());
        }

        [Fact]
        public void J12_StandingsShowTheSeededLeaguesClubs()
        {
            LogIn();
            var home = System.Text.RegularExpressions.Regex.Match(Screen(), "HomeMatchPreviewContent/matchExistContent/homeTeamName (\".*\")").Groups[1].Value;
            Assert.NotEmpty(home);
            Touch("click MainMenu/contentGroup/Home/HomeMatchPreviewContent/matchExistContent/matchPreviewButton");
            Assert.True(Until(() => Screen().Contains("MatchPreviewPopup/overviewContent/BatsmenStatBar/HomeText"), 15), Screen());
            Assert.Contains("MatchPreviewPopup/overviewContent/homeClubNameText " + home, Screen());

            Touch("click MainMenu/contentGroup/Home/HomeSeasonContent/leagueGroup/GoToLeagueButton");
            var clubs = new[] { "Riverside Rovers", "Harbour Hawks", "Valley Vipers", "Northgate Knights" };
            Assert.True(Until(() => clubs.All(c => System.Text.RegularExpressions.Regex.IsMatch(Screen(), @"standingNode\(Clone\)(#\d+)?/teamNameText """ + c + "\"")), 20), Screen());
        }

        [Fact]
        public void J12_AnUpcomingFixtureRowOpensItsMatchPreview()
        {
            LogIn();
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
        }
    }
}
