using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>The live match (J14) from the start through the host: a league match that is live plays on the live page to its end.</summary>
    public class LiveJobTests : HostSession
    {
        static string Score() => Regex.Match(Screen(), "LiveMatchContent/currentBallText (\".*\")").Groups[1].Value;

        [Fact]
        public void J14_ALiveMatchPlaysBallByBallToItsReportAndIsConfirmed()
        {
            // The server's settings: live matches last a minute, and the club's next one starts as the server does.
            Start("standin-device", "1.0", "--seed", Seed("\"MatchDurationInMinute\": 30", "\"MatchDurationInMinute\": 1"), "--next-match-minutes", "0");
            Assert.True(Until(() => InScene("MainScene"), 90), "the log-in did not reach MainScene");

            // The live result reaches the live page, shown with the live button; the score moves ball by ball, with commentary.
            Assert.True(Until(() => Screen().Contains("MainMenu/live [toggle on]") && Score() != "", 60), Screen());
            var first = Score();
            Assert.True(Until(() => Score() != first, 30), Screen());
            var club = UserManager.Instance.ClubData; // after the log-in's weekly calibration, which sets it too
            Assert.Matches("scoreDescriptionGroup[LR]/bowlerContent[LR]/ScoreArea/ScoreText \"\\d+-\\d+\"", Screen());
            Assert.Contains("LiveMatchContent/textStatusContent/textStatus(Clone)", Screen());

            // At its end the report shows the result, and the confirmation's reply is applied: its club data, which the end
            // routine leaves in place (that routine puts the live match's own squad back, over the reply's raised fame).
            Assert.True(Until(() => Screen().Contains("MatchReportNewPopup/overviewContent/matchReportOverview/result_Text"), 120), Screen());
            Assert.True(Until(() => UserManager.Instance.ClubData != club, 20), "ConfirmLiveMatch was not answered");

            // Later requests still go through: the opponent's badge on the live page compares the two clubs.
            Touch("click UIManager/canvas/MatchReportNewPopup/closeButton");
            Assert.Equal("", Touch("click MainMenu/contentGroup/Live/LiveDetailContent/matchContent/LiveMatchContent/awayTeamBadgeButton"));
            Assert.True(Until(() => Screen().Contains("ClubComparePopup/overviewContent/awayClubNameText \"Northgate Knights\""), 15), Screen());
        }
    }
}
