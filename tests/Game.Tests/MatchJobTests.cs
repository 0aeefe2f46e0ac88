using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>The match area from the start through the host: league standings and match preview (J12) and match reports (J15).</summary>
    public class MatchJobTests : HostSession
    {
        [Fact]
        public void J15_LastReportShowsTheScoreTheServerHolds()
        {
            LogIn();
            var match = UnityEngine.Object.FindObjectOfType<HomeMatchReportContent>().matchData;
            Assert.True(match.MatchDone, "no finished match on the home page");

            Assert.DoesNotContain("error", Touch("click MainMenu/contentGroup/Home/HomeMatchReportContent/matchReportButton"));
            Assert.True(Until(() => Screen().Contains("MatchReportNewPopup/matchReportOverview/score_Home_Text \"" + match.HomeScore + "/"), 15), Screen());
            Assert.Contains("MatchReportNewPopup/matchReportOverview/score_Away_Text \"" + match.AwayScore + "/", Screen());
            Assert.Contains("MatchReportNewPopup/matchReportScoreboard/content/scoreboardPlayerNode(Clone)/runsText", Screen());
        }

        [Fact]
        public void J12_StandingsShowTheSeededLeaguesClubs()
        {
            LogIn();
            var home = System.Text.RegularExpressions.Regex.Match(Screen(), "HomeMatchPreviewContent/homeTeamName (\".*\")").Groups[1].Value;
            Assert.NotEmpty(home);
            Touch("click MainMenu/contentGroup/Home/HomeMatchPreviewContent/matchPreviewButton");
            Assert.True(Until(() => Screen().Contains("MatchPreviewPopup/overviewContent/BatsmenStatBar/HomeText"), 15), Screen());
            Assert.Contains("MatchPreviewPopup/overviewContent/homeClubNameText " + home, Screen());

            Touch("click MainMenu/contentGroup/Home/HomeSeasonContent/GoToLeagueButton");
            var clubs = new[] { "Riverside Rovers", "Harbour Hawks", "Valley Vipers", "Northgate Knights" };
            Assert.True(Until(() => clubs.All(c => System.Text.RegularExpressions.Regex.IsMatch(Screen(), @"standingNode\(Clone\)(#\d+)?/teamNameText """ + c + "\"")), 20), Screen());
        }
    }
}
