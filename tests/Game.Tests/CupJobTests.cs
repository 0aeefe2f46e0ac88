using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>The cup (J13) from the start, through the host's touch commands.</summary>
    public class CupJobTests : HostSession
    {
        const string Popups = "UIManager/canvas/", Cards = "MainMenu/contentGroup/CupContent/cupMatchesUI/content/cupMatchNode(Clone)",
            Quest = "MainMenu/contentGroup/CupContent/cupDailyRewardContent/";

        [Fact]
        public void J13SkippedRoundShowsItsResultAndReportAndCountsOnTheScoreboard()
        {
            // The server's world: the 2-hour cup's windows start at half past, so at every minute one cup is open to play
            // (one in its last five minutes shows no play button); the day's first quest is a big one, done at no wins.
            LogIn("--seed", Seed("\"Hours\": 2 }", "\"Hours\": 2, \"OffsetMinutes\": 30 }",
                "\"SmallDailyReward\", \"WinsNeeded\": 3", "\"BigDailyReward\", \"WinsNeeded\": 0"));
            if (Until(() => Screen().Contains(Popups + "CompensatePopup/doneButton"), 10)) Touch("click " + Popups + "CompensatePopup/doneButton");
            // A league report first: its income must not show on the cup's report, which pays none.
            Touch("click MainMenu/contentGroup/Home/HomeMatchReportContent/matchExistContent/matchReportButton");
            Assert.True(Until(() => Screen().Contains("matchReportOverview/endBarTextGroup/moneyText"), 15), Screen());
            Touch("click " + Popups + "MatchReportNewPopup/closeButton");
            Touch("click MainMenu/cup");
            Assert.True(Until(() => Screen().Contains(Cards + "#3/bodyRect/timerLabel"), 20), Screen());

            // Its claim plays the reward popup (once the start's Facebook offer and club tier popups are closed); as it
            // closes the rewards reach the top bar, which then shows what the server holds. The claim's reply brings the
            // next quest, so the page runs on to the round below.
            Assert.True(Until(() => Touch("click " + Quest + "claimGroup/claimButton") == "", 10), Screen());
            Assert.True(Until(() =>
            {
                foreach (var popup in new[] { "ConnectToFacebookPopup", "ClubTierPopup" })
                    if (Screen().Contains(Popups + popup + "/closeButton")) Touch("click " + Popups + popup + "/closeButton");
                return Screen().Contains(Popups + "CupDailyRewardPopup/popupContent/cashIcon/amountText \"2000\"");
            }, 30), Screen());
            Assert.True(Until(() => !Screen().Contains(Popups + "CupDailyRewardPopup/"), 40), Screen());
            Assert.True(Until(() => Screen().Contains("TopMenu/tokenValueText \"" + UserManager.Instance.UserData.goldCoin + "\""), 5), Screen());

            // A round of a cup open to play.
            var card = new[] { "#3", "#2", "" }.Select(n => Cards + n + "/bodyRect/").First(c => Screen().Contains(c + "playButton [button]"));
            Assert.Equal("", Touch("click " + card + "playButton"));
            // A league match due before the cup ends is announced first.
            if (Until(() => Screen().Contains(Popups + "LeagueMatchDuringCupPopup/confirmButton"), 3))
                Touch("click " + Popups + "LeagueMatchDuringCupPopup/confirmButton");
            Assert.True(Until(() => Screen().Contains(Popups + "CupConfirmPopup/seeResultButton"), 5), Screen());
            Assert.Equal("", Touch("click " + Popups + "CupConfirmPopup/seeResultButton"));

            Assert.True(Until(() => Screen().Contains(Popups + "CupWinLosePopup/title"), 40), Screen());
            bool won = Screen().Contains(Popups + "CupWinLosePopup/title \"You win!\"");
            Assert.Equal("", Touch("click " + Popups + "CupWinLosePopup/GotoMatchReportButton"));
            Assert.True(Until(() => Screen().Contains("matchReportOverview/result_Text"), 5), Screen());
            Assert.Equal(won, Screen().Contains("matchReportOverview/result_Text \"" + UserManager.Instance.ClubData.Name + " won"));
            Assert.DoesNotContain("matchReportOverview/endBarTextGroup/", Screen());
            var cupMatch = UnityEngine.Object.FindObjectOfType<MatchReportNewPopup>().matchData;
            Assert.Contains("matchReportOverview/season_Text \"" + string.Format("{0:ddd, M/d}", cupMatch.Time) + "\"", Screen());

            // The server counts the round: the club's row on the cup's scoreboard.
            Touch("click " + Popups + "MatchReportNewPopup/closeButton");
            // The close asks for the lobby anew, whose reply makes the cards anew: the tap waits for them.
            Assert.True(Until(() => !CupMatchesUI.isDoingNetworkRequest, 10), Screen());
            Assert.Equal("", Touch("click " + card + "seeScoreboardButton"));
            var row = new Regex(@"(cupLeaderBoardNode\(Clone\)(#\d+)?)/clubNameText """ + Regex.Escape(UserManager.Instance.ClubData.Name) + @"""");
            Assert.True(Until(() => row.IsMatch(Screen()), 10), Screen());
            var node = Popups + "CupLeaderBoardPopup/scrollRect/scrollRectContent/" + row.Match(Screen()).Groups[1].Value;
            Assert.Contains(node + "/matchPlayedText \"1\"", Screen());
            Assert.Contains(node + "/winText \"" + (won ? 1 : 0) + "\"", Screen());
        }
    }
}
