using Xunit;

namespace Game.Tests
{
    /// <summary>The club jobs (J16-J21) from the start, through the host's touch commands.</summary>
    public class ClubJobTests : HostSession
    {
        const string ClubPage = "MainMenu/contentGroup/Club/";

        [Fact]
        public void J18RenamedClubShowsTheServersNameOnTheClubPage()
        {
            LogIn();
            Touch("click MainMenu/club");
            Until(() => false, 1);
            Touch("click " + ClubPage + "frontEditButton");
            Touch("type " + ClubPage + "backGroup/clubNameInputField Harbour Nine");
            Assert.Equal("", Touch("click " + ClubPage + "backGroup/confirmButton"));

            Assert.True(Until(() => Screen().Contains(ClubPage + "sheldClubNameText \"Harbour Nine\""), 15), Screen());
            Assert.Equal("Harbour Nine", UserManager.Instance.ClubData.Name);
        }
    
        [Fact]
        public void J19CustomJerseyIsBoughtThenWornFromTheInventory()
        {
            LogIn();
            Touch("click MainMenu/club_shop");
            Touch("click MainMenu/contentGroup/ClubShop/ClubShopRegularItemContent/jerseyCustomiseButton");
            Until(() => false, 1);
            Assert.Equal("", Touch("click UIManager/canvas/JerseyEditorPopup/FreeButton"));
            Until(() => false, 1);
            Assert.Equal("", Touch("click UIManager/canvas/BuyJerseyPopup/FreeButton"));
            // The new jersey's popup tells of the purchase as it closes.
            Assert.True(Until(() => Touch("click UIManager/canvas/JerseyGetPopup/closeButton") == "", 15), Screen());
            Assert.True(Until(() => Screen().Contains("\"Item purchased successfully\""), 15), Screen());

            var club = UserManager.Instance.ClubData;
            Assert.Equal("Custom Jersey", club.Jerseys[club.ActiveJersey].Name);

            // A bought jersey is worn at once; the inventory puts the old one back on.
            Touch("click MainMenu/club");
            Touch("click " + ClubPage + "homeJerseyButton");
            Assert.True(Until(() => Screen().Contains("itemNameText \"Custom Jersey\""), 10), Screen());
            Assert.Equal("", Touch("click " + ClubPage + "pages/ClubInventoryContent/jerseyContent/jerseyItemNode(Clone)/nodeButton"));
            Until(() => false, 1);
            Assert.Equal("", Touch("click UIManager/canvas/SelectJerseyPopup/useButton"));

            Assert.True(Until(() => Screen().Contains("\"This jersey has been selected\""), 15), Screen());
            club = UserManager.Instance.ClubData;
            Assert.Equal("Rovers Home", club.Jerseys[club.ActiveJersey].Name);
        }
    
        [Fact]
        public void J20TokenPurchaseFailsAsUnpaidAndAddsNoTokens()
        {
            LogIn();
            int tokens = UserManager.Instance.UserData.goldCoin;
            Assert.Equal("", Touch("click TopMenu/tokenButton"));
            Until(() => false, 1);
            // Each tab shows its own content alone; the Official tab's sub-tabs switch.
            const string shop = "UIManager/canvas/TokenPackPopup/";
            Assert.Equal("", Touch("click " + shop + "officialToggle"));
            Assert.Equal("", Touch("click " + shop + "officialContent/emblemToggle"));
            Assert.Contains(shop + "officialContent/jerseyToggle [toggle off]", Screen());
            Assert.Contains(shop + "buyTokenToggle [toggle off]", Screen());
            Assert.DoesNotContain(shop + "buyTokenContent/", Screen());
            Assert.Equal("", Touch("click " + shop + "buyTokenToggle"));
            Assert.DoesNotContain(shop + "officialContent/", Screen());
            Assert.Equal("", Touch("click " + shop + "buyTokenContent/pack14"));

            // The billing stand-in declines it: the shop closes, no receipt reaches the server, the count stays.
            Assert.True(Until(() => !UIManager.inst.IsPopupActive("TokenPackPopup"), 10), Screen());
            Until(() => false, 2);
            Assert.Equal(tokens, UserManager.Instance.UserData.goldCoin);
            Assert.Contains("TopMenu/tokenValueText \"" + tokens + "\"", Screen());
        }
    
        [Fact]
        public void J16LeaderboardListsTheServersClubsWithOursRanked()
        {
            LogIn();
            Assert.Equal("", Touch("click TopMenu/clubFameTopMenu/leaderboardButton"));

            const string board = "UIManager/canvas/LeaderBoardPopup/";
            Assert.True(Until(() => System.Text.RegularExpressions.Regex.IsMatch(Screen(), @"content/leaderBoardNode\(Clone\)(#\d+)?/teamNameText ""Harbour Hawks"""), 15), Screen());
            // Our club's row is in the view, with its fame, so neither of the rows pinned for it shows.
            var ours = System.Text.RegularExpressions.Regex.Match(Screen(), @"(leaderBoard/scrollRect/view/content/leaderBoardNode\(Clone\)(#\d+)?)/teamNameText ""Riverside Rovers""").Groups[1].Value;
            var fame = "/clubFameText \"" + UserManager.Instance.ClubData.ClubFame + "\"";
            Assert.Contains(board + ours + fame, Screen());
            Assert.DoesNotContain(board + "leaderBoard/leaderBoardUpNode/", Screen());
            Assert.DoesNotContain(board + "leaderBoard/leaderBoardDownNode/", Screen());

            // A drag up the list (a press on the popup's own row leaves it open) scrolls our row past the view's top, so the
            // top pinned row shows it; a drag back hides it again.
            const string last = board + "leaderBoard/scrollRect/view/content/leaderBoardNode(Clone)#4 ";
            Assert.Equal("", Touch("drag " + last + board + "leaderBoard/leaderBoardUpNode"));
            Assert.Contains(board + "leaderBoard/leaderBoardUpNode" + fame, Screen());
            Assert.Equal("", Touch("drag " + last + board + "leaderBoard/leaderBoardDownNode"));
            Assert.DoesNotContain(board + "leaderBoard/leaderBoardUpNode/", Screen());

            // The info button shows the info text with the list hidden; back brings the list back.
            Assert.Equal("", Touch("click " + board + "infoButton"));
            Assert.True(Until(() => Screen().Contains(board + "infoImage/infoText") && !Screen().Contains(board + "leaderBoard/"), 5), Screen());
            Assert.Equal("", Touch("click " + board + "backButton"));
            Assert.True(Until(() => Screen().Contains(board + ours + fame) && !Screen().Contains(board + "infoImage/"), 5), Screen());

            // Reopened, it refills the same four rows and adds no blank one.
            Touch("click " + board + "closeButton");
            Assert.True(Until(() => !Screen().Contains(board), 5), Screen());
            Touch("click TopMenu/clubFameTopMenu/leaderboardButton");
            Assert.True(Until(() => Screen().Contains(board + ours + fame), 15), Screen());
            Assert.DoesNotContain("leaderBoardNode(Clone)#5", Screen());
        }

        [Fact]
        public void J16WeeklyCalibrationTierPopupShowsAfterTheFirstTierPopupCloses()
        {
            Start("standin-device");
            // A first start has no tier record (its path is fixed at its first use in this process).
            if (System.IO.File.Exists(ClubTierRecorder.fullFilePath)) System.IO.File.Delete(ClubTierRecorder.fullFilePath);
            Assert.True(Until(() => InScene("MainScene"), 90), "the log-in did not reach MainScene");
            const string canvas = "UIManager/canvas/";
            // A first start: the welcome compensation and the Facebook offer come before the club tier popups.
            Assert.True(Until(() => Screen().Contains(canvas + "CompensatePopup/doneButton"), 20), Screen());
            Touch("click " + canvas + "CompensatePopup/doneButton");
            Assert.True(Until(() => Screen().Contains(canvas + "ConnectToFacebookPopup/closeButton"), 20), Screen());
            Touch("click " + canvas + "ConnectToFacebookPopup/closeButton");
            Assert.True(Until(() => Screen().Contains(canvas + "ClubTierPopup/closeButton"), 20), Screen());
            Assert.Equal("", Touch("click " + canvas + "ClubTierPopup/closeButton"));

            // The calibration's popup waits for the first one's hide to end, then shows and stays.
            Until(() => false, 4);
            Assert.True(UIManager.inst.IsPopupActive("ClubTierPopup"), Screen());
            Assert.Contains(canvas + "ClubTierPopup/closeButton", Screen());
            // The club entered the top 100: the gifts the popup announces wait in its inventory.
            Assert.Equal((1, 1), (UserManager.Instance.ClubData.GiftItem.JerseyGift.Count, UserManager.Instance.ClubData.GiftItem.EmblemGift.Count));
        }

        [Fact]
        public void J17LeaderboardRowComparesThatClubWithItsSquad()
        {
            LogIn();
            Touch("click TopMenu/clubFameTopMenu/leaderboardButton");
            var row = new System.Text.RegularExpressions.Regex(@"(UIManager/canvas/LeaderBoardPopup/leaderBoard/scrollRect/view/content/leaderBoardNode\(Clone\)(#\d+)?)/teamNameText ""Harbour Hawks""");
            Assert.True(Until(() => row.IsMatch(Screen()), 15), Screen());
            Assert.Equal("", Touch("click " + row.Match(Screen()).Groups[1].Value));

            const string compare = "UIManager/canvas/ClubComparePopup/";
            Assert.True(Until(() => Screen().Contains(compare + "overviewContent/awayClubNameText \"Harbour Hawks\""), 15), Screen());
            Assert.Equal("", Touch("click " + compare + "squadTab"));
            Until(() => false, 1);
            Assert.Contains(compare + "squadContent/tableContent/playerNode(Clone)/playerName", Screen());
            Assert.DoesNotContain(compare + "overviewContent/", Screen());
            // The line-up's shirts stand on the field's spots; the mode button tells which formation shows.
            Assert.Matches(@"squadContent/fieldArea/[^/\n]+/playerPosition\(Clone\)/shirtNumber ""\d+""", Screen());
            Assert.Equal("", Touch("click " + compare + "squadContent/powerPlayButton"));
            Assert.True(Until(() => Screen().Contains(compare + "squadContent/StatusPopup/Text \"In mode regular\""), 2), Screen());
            Touch("click " + compare + "closeButton");
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<JerseyPlayerPositionPawn>(), pawn => pawn.transform.parent == null);
        }

        [Fact]
        public void J18EmblemTabSelectsAnotherOwnedEmblem()
        {
            LogIn();
            Touch("click MainMenu/club_shop");
            Touch("click MainMenu/contentGroup/ClubShop/ClubShopRegularItemContent/emblemCustomiseButton");
            Until(() => false, 1);
            Assert.Equal("", Touch("click UIManager/canvas/EmblemEditorPopup/FreeButton"));
            Until(() => false, 1);
            Assert.Equal("", Touch("click UIManager/canvas/BuyEmblemPopup/FreeButton"));
            // The new emblem's popup tells of the purchase as it closes.
            Assert.True(Until(() => Touch("click UIManager/canvas/EmblemGetPopup/closeButton") == "", 15), Screen());
            Assert.True(Until(() => Screen().Contains("\"Item purchased successfully\""), 15), Screen());

            // Beside the club's gifts (its entry to the top 100), the inventory's emblem tab shows the emblems alone, and the old crest is put back on.
            Touch("click MainMenu/club");
            Assert.Equal("", Touch("click " + ClubPage + "pages/ClubInventoryContent/emblemToggle"));
            Assert.True(Until(() => Screen().Contains("emblemContent/emblemItemNode(Clone)/itemNameText \"Rovers Crest\""), 10), Screen());
            Assert.DoesNotContain("jerseyContent/", Screen());
            Assert.Equal("", Touch("click " + ClubPage + "pages/ClubInventoryContent/emblemContent/emblemItemNode(Clone)/nodeButton"));
            Until(() => false, 1);
            Assert.Equal("", Touch("click UIManager/canvas/SelectEmblemPopup/useButton"));

            Assert.True(Until(() => Screen().Contains("\"This emblem has been selected\""), 15), Screen());
            Assert.Equal("crest_rovers", UserManager.Instance.ClubData.ActiveEmblemID);
        }

        [Fact]
        public void J17HomePreviewComparesOurClubWithTheOpponent()
        {
            LogIn();
            const string preview = "click MainMenu/contentGroup/Home/HomeMatchPreviewContent/matchExistContent/";
            if (Touch(preview + "awayTeamBadgeButton") != "") Assert.Equal("", Touch(preview + "homeTeamBadgeButton"));

            const string overview = "UIManager/canvas/ClubComparePopup/overviewContent/";
            Assert.True(Until(() => Screen().Contains(overview + "homeClubNameText \"Riverside Rovers\""), 15), Screen());
            Assert.Matches("awayClubNameText \"[^\"]+\"", Screen());
            Assert.DoesNotContain(overview + "awayClubNameText \"Riverside Rovers\"", Screen());
            // Each side's quality as the home card gives it (38% from the squad's 290.5), and a budget.
            Assert.Contains(overview + "homeQualityText \"38.4% (290.5)\"", Screen());
            Assert.Matches("awayBudgetText \"[1-9]", Screen());
        }
    }
}
