/*
 * Logs in, closes the compensation popup if it shows, and opens the agency page. It then drags the
 * first agency player onto promote slot 1 and starts the promotion. It checks that the club's
 * promoter is working with that player and that cash and tokens fell by the price for the player's
 * fame title. Last, it walks the countdown's cancel popup twice.
 */
using Xunit;

namespace Game.Tests
{
    /// <summary>The agency job (J9) from the start, through the host's touch commands.</summary>
    public class AgencyJobTests : HostSession
    {
        [Fact]
        public void J9PlayerDroppedOnASlotIsPromotedForItsCost()
        {
            const string table = "MainMenu/contentGroup/Agency/AgencyTablePage/";
            const string promote = table + "promotePlayerTable/";
            LogIn();
            if (Until(() => Screen().Contains("CompensatePopup/doneButton"), 10)) Touch("click UIManager/canvas/CompensatePopup/doneButton");
            // The condition never holds, so this call only lets the full span pass before the
            // agency tap.
            Until(() => false, 3);
            Touch("click MainMenu/agency");
            Assert.True(Until(() => Screen().Contains(table + "tableViewport/tableContent/agencyPlayerNode(Clone)/fameText"), 20), Screen());

            Assert.Equal("", Touch("drag " + table + "tableViewport/tableContent/agencyPlayerNode(Clone) " + promote + "slot1"));
            var player = Host.Commands.Find(promote + "slot1").GetComponent<PromoteSlot>().Player;
            Assert.NotNull(player);
            // The price row is picked by the player's fame title, so the expected cost follows the
            // same lookup the slot uses.
            var price = DataManager.Instance.PromoterSettings.Price[player.PlayerFameTitle];
            // Both expectations are taken before the start click, while the balances are still the
            // old ones. For example, fame 40 with MultiplyCashBy 25 expects money to drop by 1000.
            decimal cash = UserManager.Instance.UserData.money - player.PlayerFame * price.MultiplyCashBy;
            int tokens = UserManager.Instance.UserData.goldCoin - price.Token;
            Assert.Equal("", Touch("click " + promote + "startPromoteButton"));

            Assert.True(Until(() => UserManager.Instance.ClubData.Promoter.Working, 20), Screen());
            Assert.Contains(UserManager.Instance.ClubData.Promoter.Players, p => p.PlayerID == player.ID);
            // Polled rather than read at once, since the new balance can arrive after Working
            // turns true.
            Assert.True(Until(() => UserManager.Instance.UserData.money == cash, 5), Screen());
            Assert.Equal(tokens, UserManager.Instance.UserData.goldCoin);
            Assert.Contains(promote + "slot1/promotingGroup/addFameText", Screen());

            // The countdown's cancel asks first: NO leaves the promotion running, YES ends it.
            Touch("click " + promote + "promotingTimeButton");
            Assert.True(Until(() => Screen().Contains(promote + "cancelPopup/cancelPromoteButton"), 5), Screen());
            Assert.Equal("", Touch("click " + promote + "cancelPopup/cancelPromoteButton"));
            Assert.Equal("", Touch("click UIManager/canvas/ConfirmPopup/cancelButton"));
            // Until must run out without ever seeing Working false, so choosing NO left the
            // promotion running for all three seconds.
            Assert.False(Until(() => !UserManager.Instance.ClubData.Promoter.Working, 3), Screen());
            Assert.Contains(promote + "promotingTimeButton", Screen());
            Assert.Equal("", Touch("click " + promote + "cancelPopup/cancelPromoteButton"));
            Assert.Equal("", Touch("click UIManager/canvas/ConfirmPopup/confirmButton"));
            Assert.True(Until(() => !UserManager.Instance.ClubData.Promoter.Working, 10), Screen());
        }
    }
}
