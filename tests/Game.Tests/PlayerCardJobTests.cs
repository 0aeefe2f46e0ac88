/*
 * These tests drive the player card through the host's touch commands and check their effects on
 * the screen text and in UserManager's data. Each test first calls LogIn, optionally passing extra
 * server arguments. Then it acts through Touch, whose empty output means the command was done. It
 * waits with Until, which runs real-time frames until the screen or the data shows the result.
 * OpenCard is the shared entry: it opens the squad page if needed, taps a row and returns that
 * row's PlayerData once the card names the player.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>J6 (the player card's actions) from the squad's rows, through the host's touch commands.</summary>
    public class PlayerCardJobTests : HostSession
    {
        /// <summary>
        /// Appending "#" and a row number picks one of the cloned rows, as OpenCard and the
        /// renamed-row check do.
        /// </summary>
        const string Rows = "MainMenu/contentGroup/Squad/TablePage/tableContent/squadPlayerNode(Clone)";
        const string Card = "UIManager/canvas/PlayerViewPopup";
        /// <summary>
        /// Ends with a slash so that the popup's field and button names can be appended directly.
        /// </summary>
        const string Edit = Card + "/detailGroup/PlayerViewDescription/editNamePopup/";

        /// <summary>Opens the squad and the card of the player on the row given (from 1), and lets it settle once loaded.</summary>
        static PlayerData OpenCard(int row)
        {
            // The squad page is opened only when its rows are not already shown, so a second
            // OpenCard after closing a card reuses the page.
            if (!Screen().Contains(Rows + "/playerNodeBtn"))
            {
                Touch("click MainMenu/squad");
                Assert.True(Until(() => Screen().Contains(Rows + "/playerNodeBtn"), 10), Screen());
            }
            Assert.Equal("", Touch("click " + Rows + "#" + row + "/playerNodeBtn"));
            // The data is read right after the tap, and the next wait confirms that the card shows
            // this same player's full name.
            var player = Host.Commands.Find(Card).GetComponent<PlayerViewPopup>().GetPlayerData();
            Assert.True(Until(() => Screen().Contains(Card + "/nameText \"" + player.FirstName + " " + player.LastName + "\""), 10), Screen());
            // With a condition that never holds, Until simply runs frames for a second, letting
            // the loaded card settle; its false result is ignored.
            Until(() => false, 1);
            return player;
        }

        [Fact]
        public void J6RenamedPlayerShowsInTheSquadAndASoldPlayerLeavesIt()
        {
            LogIn();
            var renamed = OpenCard(3);
            Assert.Equal("", Touch("click " + Card + "/detailGroup/PlayerViewDescription/editNameButton"));
            Touch("type " + Edit + "EditLastNameInputField");
            // With nothing typed into the surname field, confirming must give an "error" output
            // and not rename the player.
            Assert.StartsWith("error", Touch("click " + Edit + "ConfirmEditNameButton"));
            // A surname of the rows' full 12 letters is shown whole.
            Touch("type " + Edit + "EditLastNameInputField Wolstenholme");
            Assert.Equal("", Touch("click " + Edit + "ConfirmEditNameButton"));
            Assert.True(Until(() => Screen().Contains(Card + "/nameText \"" + renamed.FirstName + " Wolstenholme\""), 10), Screen());
            Assert.Equal("", Touch("click " + Card + "/closeButton"));
            // The row shows the first name's initial and the surname in capitals, so a first name
            // of Tom gives "T WOLSTENHOLME".
            Assert.True(Until(() => Screen().Contains(Rows + "#3/textName_Fix \"" + renamed.FirstName[0] + " WOLSTENHOLME\""), 5), Screen());

            var sold = OpenCard(15);
            // Money is read before the sale so that the later check can demand a rise of exactly
            // SellingPrice.
            var cash = UserManager.Instance.UserData.money;
            Assert.Equal("", Touch("click " + Card + "/contractToggle"));
            // The tab shows the value once, in cash.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(Screen(), "marketValueText \"" + sold.MarketValue.FormatNumberToMillions(false) + "\""));
            Assert.DoesNotContain(sold.MarketValue + "M\"", Screen());
            Assert.Equal("", Touch("click " + Card + "/contractContent/PlayerViewContractContent/sellNowButton"));
            Assert.Equal("", Touch("click " + Card + "/contractContent/PlayerViewContractContent/sellNowGroup/sellNowConfirmButton"));
            Assert.True(Until(() => UserManager.Instance.SquadData.Players.All(p => p.ID != sold.ID), 10), Screen());
            Assert.True(Until(() => UserManager.Instance.UserData.money == cash + sold.SellingPrice, 5));
            // A capitalised surname followed by a closing quote no longer on screen means the sold
            // player's row is gone.
            Assert.True(Until(() => !Screen().Contains(sold.LastName.ToUpper() + "\""), 5), Screen());
        }

        [Fact]
        public void J6ShirtNumbersAreSwappedForNoTokens()
        {
            // The first row's player comes from a country whose name the card shortens.
            LogIn("--seed", Seed("\"First\": \"Tom\", \"Last\": \"Hale\", \"Nat\": \"GBR\"", "\"First\": \"Tom\", \"Last\": \"Hale\", \"Nat\": \"TTO\""));
            // The welcome (compensation) popup's tokens come in when it is closed.
            if (Until(() => Screen().Contains("CompensatePopup/doneButton"), 10)) Touch("click UIManager/canvas/CompensatePopup/doneButton");
            Until(() => false, 3);
            var first = OpenCard(1);
            Assert.Equal("TTO", first.Nationality);

            // The skills tab shows each skill the server holds for the player.
            PlayerViewData view = null;
            // The server's own player view is fetched so that each skill text can be compared with
            // its value rounded to a whole percent, for example 72.6 shown as "73%".
            NetworkController.Instance.GetPlayerViewData(first.ID, UserManager.Instance.ClubData.ID, UserManager.Instance.ClubData.ClubLevel, (ok, data) => view = data["PlayerView"].ToObject<PlayerViewData>());
            Assert.True(Until(() => view != null, 10), "the server sent no player view");
            Assert.Equal("", Touch("click " + Card + "/skillsToggle"));
            Assert.Contains(Card + "/skillsContent/decisionMakingText \"" + UnityEngine.Mathf.RoundToInt(view.DecisionMaking) + "%\"", Screen());
            Assert.Contains(Card + "/skillsContent/anticipationText \"" + UnityEngine.Mathf.RoundToInt(view.Anticipation) + "%\"", Screen());
            // First throws if no player wears the next shirt number up, so the seed must hold one.
            var second = UserManager.Instance.SquadData.Players.First(p => p.ShirtNumber == first.ShirtNumber + 1);
            // The token count is kept so the swap can be shown to cost none.
            int tokens = UserManager.Instance.UserData.goldCoin;
            Assert.Equal("", Touch("click " + Card + "/detailGroup/PlayerViewDescription/editNameButton"));
            Touch("type " + Edit + "EditPlayerNumberInputField " + second.ShirtNumber);
            Assert.Equal("", Touch("click " + Edit + "ConfirmEditNameButton"));

            Assert.True(Until(() => UserManager.Instance.SquadData.GetPlayerData(first.ID).ShirtNumber == second.ShirtNumber
                && UserManager.Instance.SquadData.GetPlayerData(second.ID).ShirtNumber == first.ShirtNumber, 10), Screen());
            Assert.Equal(tokens, UserManager.Instance.UserData.goldCoin);
        }

        [Fact]
        public void J6NoPlayerIsSoldFromTheTrainingPageWhileTheNextMatchIsLocked()
        {
            // The next league match starts in five minutes: squad changes are locked, and the squad page was never opened.
            LogIn("--next-match-minutes", "5");
            if (Until(() => Screen().Contains("CompensatePopup/doneButton"), 10)) Touch("click UIManager/canvas/CompensatePopup/doneButton");
            Until(() => false, 3);
            Assert.Equal("", Touch("click MainMenu/training"));
            Assert.Equal("", Touch("click MainMenu/contentGroup/Training/mainPage/selectPlayersButton"));
            var row = "MainMenu/contentGroup/Training/subPageGroup/selectPlayersContent/tableScroll/playerTableContent/playerNode(Clone)#15";
            Assert.True(Until(() => Screen().Contains(row + " [button]"), 10), Screen());
            Until(() => false, 1);   // the rows' taps are wired in their Start
            // The squad size before the sale attempt is kept, and an unchanged count at the end
            // shows that nobody was sold.
            int players = UserManager.Instance.SquadData.Players.Count;
            Assert.Equal("", Touch("click " + row));
            Assert.True(Until(() => Screen().Contains(Card + "/contractToggle"), 10), Screen());
            Until(() => false, 1);
            Assert.Equal("", Touch("click " + Card + "/contractToggle"));
            Assert.Equal("", Touch("click " + Card + "/contractContent/PlayerViewContractContent/sellNowButton"));
            Assert.Equal("", Touch("click " + Card + "/contractContent/PlayerViewContractContent/sellNowGroup/sellNowConfirmButton"));
            // The card closes unsold, and the loader goes with it.
            Assert.True(Until(() => !UIManager.inst.IsPopupActive("PlayerViewPopup") && !UIManager.inst.IsPopupActive("LoaderPopup"), 10), Screen());
            Assert.Equal(players, UserManager.Instance.SquadData.Players.Count);
        }
    }
}
