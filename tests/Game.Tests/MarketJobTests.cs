/*
 * Drives the market screens through the host's touch commands and checks each purchase or contract
 * twice: in the user's data held by UserManager and in the numbers the top bar shows. Each test
 * logs in, lets the welcome popup settle, and reads the top-bar figures just before the deciding
 * tap. It then uses Until to wait for the bar to reach the old value minus the price, which it
 * takes from the game's own settings or the bought player. Touch returns an empty string when a
 * tap lands, and most taps assert that; Until(() => false, n) serves as a plain pause because its
 * condition never holds.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>The market jobs (J8-J11, J20) from the start, through the host's touch commands.</summary>
    public class MarketJobTests : HostSession
    {
        /// <summary>A number the top bar shows ("285,000").</summary>
        static decimal TopBar(string field)
        {
            // Matches the field's path followed by its quoted text, e.g. TopMenu/moneyValueText
            // "285,000"; NumberStyles.Number with the invariant culture accepts the comma group
            // separators. If the field is not on screen the group is empty and decimal.Parse
            // throws.
            var m = Regex.Match(Screen(), "TopMenu/" + field + " \"([^\"]*)\"");
            return decimal.Parse(m.Groups[1].Value, NumberStyles.Number, CultureInfo.InvariantCulture);
        }

        /// <summary>Logs in and closes the welcome (compensation) popup, whose reward animates the top bar.</summary>
        void LogInAndSettle()
        {
            LogIn();
            // The popup may not appear at all; the tap happens only if it shows within the limit.
            if (Until(() => Screen().Contains("CompensatePopup/doneButton"), 10)) Touch("click UIManager/canvas/CompensatePopup/doneButton");
            // Pause so the reward's animation on the top bar has ended before any test reads its
            // baseline.
            Until(() => false, 3);
        }

        [Fact]
        public void J8BoughtPlayerJoinsTheSquadAndHisPriceLeavesTheCash()
        {
            const string row = "MainMenu/contentGroup/Transfer/TransferScoutContent/tableScroll/tableContent/TransferScoutNode(Clone)";
            const string sign = "UIManager/canvas/PlayerViewPopup/overviewContent/PlayerViewOverviewContractContent/signButton";
            LogInAndSettle();
            Touch("click MainMenu/transfer");
            // Without a #n suffix the path names the first scout row; the test waits for its
            // [button] marker, which shows the row can be tapped.
            Assert.True(Until(() => Screen().Contains(row + " [button]"), 20), Screen());
            Assert.Equal("", Touch("click " + row));
            Assert.True(Until(() => Screen().Contains(sign), 20), Screen());
            // The player is read from the open popup, so the price checks below use the same
            // player the sign button buys.
            var player = Host.Commands.Find("UIManager/canvas/PlayerViewPopup").GetComponent<PlayerViewPopup>().GetPlayerData();
            // Baselines are read after the popup opens and before signing.
            decimal cash = TopBar("moneyValueText"), tokens = TopBar("tokenValueText");
            // He must not be in the squad yet, or the Contains check after signing would prove
            // nothing.
            Assert.DoesNotContain(UserManager.Instance.SquadData.Players, p => p.ID == player.ID);

            Assert.Equal("", Touch("click " + sign));

            Assert.True(Until(() => Screen().Contains("PlayerSignedPopup/playerName"), 20), Screen());
            Assert.Contains(UserManager.Instance.SquadData.Players, p => p.ID == player.ID);
            // The bar may still be counting down, so the test waits for the cash; once the cash
            // matches, the tokens are compared directly.
            Assert.True(Until(() => TopBar("moneyValueText") == cash - player.MarketValue, 5), Screen());
            Assert.Equal(tokens - player.TokenPrice, TopBar("tokenValueText"));
        }

        [Fact]
        public void J10SignedSponsorIsShownSignedWithItsIncomeInTheOverview()
        {
            const string pages = "MainMenu/contentGroup/Finance/pages/";
            LogInAndSettle();
            Touch("click MainMenu/finance");
            // Waiting for today's sponsorship income to read 0 confirms both that the page has
            // loaded and that no sponsor is signed yet.
            Assert.True(Until(() => Screen().Contains(pages + "FinanceOverviewContent/sponsorshipTodayText \"0\""), 20), Screen());
            Assert.Equal("", Touch("click " + pages + "FinanceSponsorContent/Seasonal/signButton"));

            Assert.True(Until(() => Screen().Contains(pages + "FinanceSponsorContent/Seasonal/signText \"Signed\""), 20), Screen());
            Assert.Equal(SponsorshipOption.Seasonal, UserManager.Instance.ClubData.SponsorshipSigned);
            var details = DataManager.Instance.SponsorshipDetails;
            // The expected income is the second entries of Money and LeadDay multiplied together
            // and formatted by FormatNumberToMillions, because the overview text is compared as a
            // string.
            var income = (details.Money[1] * details.LeadDay[1]).FormatNumberToMillions();
            Assert.True(Until(() => Screen().Contains(pages + "FinanceOverviewContent/sponsorshipTodayText \"" + income + "\""), 20), Screen());
        }

        [Fact]
        public void J10RegisteredTVRightTakesItsTokensAndCancellingOffersTheOptionsAgain()
        {
            const string card = "MainMenu/contentGroup/Finance/pages/FinanceTVRightContent/Dedication/";
            LogInAndSettle();
            Touch("click MainMenu/finance");
            Assert.True(Until(() => Screen().Contains(card + "signButton [button]"), 20), Screen());
            // The card starts unsigned.
            Assert.Contains(card + "signText \"Sign\"", Screen());
            var tokens = TopBar("tokenValueText");
            var settings = DataManager.Instance.TVRightsSettings;
            Assert.Equal("", Touch("click " + card + "signButton"));

            Assert.True(Until(() => Screen().Contains(card + "unsignButton [button]"), 20), Screen());
            Assert.Equal(TVRightOption.Dedication, UserManager.Instance.ClubData.CurrentTVRightOption);
            // Registering takes DefaultToken from the Dedication settings.
            Assert.True(Until(() => TopBar("tokenValueText") == tokens - settings.Dedication["DefaultToken"], 5), Screen());
            Assert.Equal("", Touch("click " + card + "unsignButton"));

            Assert.True(Until(() => Screen().Contains(card + "signButton [button]"), 20), Screen());
            Assert.Equal(TVRightOption.None, UserManager.Instance.ClubData.CurrentTVRightOption);
            // Cancelling costs TokenForUnregister on top and gives nothing back: from 100 tokens,
            // with DefaultToken 10 and TokenForUnregister 5, the bar ends at 85.
            Assert.Equal(tokens - settings.Dedication["DefaultToken"] - settings.TokenForUnregister, TopBar("tokenValueText"));
        }

        /// <summary>The tabs the screen shows, by the name of their area.</summary>
        static string[] Tabs() => Regex.Matches(Screen(), @"/(\w+)Tab/ButtonTab ").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();

        [Fact]
        public void J11FacilityUpgradeStartsBuildingAndTakesItsCost()
        {
            const string ground = "MainMenu/contentGroup/Ground/groundBuilding/", popup = "UIManager/canvas/UpgradeBuildingPopup/";
            LogInAndSettle();
            Touch("click MainMenu/ground");
            // Pause so the tab list is read after the ground page has opened.
            Until(() => false, 2);
            // The overview shows the outside tabs; inside the stadium, its own.
            Assert.Equal(new[] { "Stadium", "ClubUtilities", "HealthCare", "Therapy", "ParkingLot" }, Tabs());
            Assert.Equal("", Touch("click " + ground + "buildingTabGroup/StadiumTab/ButtonTab"));
            Assert.True(Until(() => Tabs().SequenceEqual(new[] { "Seats", "Field", "Broadcasting" }), 5), Screen());
            // Short pauses before each later tap let the previous screen change finish first.
            Until(() => false, 1);
            Assert.Equal("", Touch("click " + ground + "insideStadiamTabGroup/SeatsTab/ButtonTab"));
            Assert.True(Until(() => Screen().Contains(popup + "currentLvGroup/currentLvRect/currentLv_buttonGroup/bt_currentLv_upgrade"), 10), Screen());
            // While the upgrade popup is open, no tab buttons are on screen.
            Assert.Empty(Tabs());
            Until(() => false, 1);
            Assert.Equal("", Touch("click " + popup + "currentLvGroup/currentLvRect/currentLv_buttonGroup/bt_currentLv_upgrade"));
            Assert.True(Until(() => Screen().Contains(popup + "nextLvGroup/bt_nextLv_buy"), 5), Screen());
            // Tapping upgrade replaces the current-level group with the next level's buy button.
            Assert.DoesNotContain(popup + "currentLvGroup", Screen());
            var cash = TopBar("moneyValueText");
            // Cost of upgrading the stadium from level 1, read from the ground config before
            // buying.
            var cost = DataManager.Instance.GroundConfig.GetFacilityConfig(FacilityType.Stadium, 1).NextUpgradeCost;
            Assert.Equal("", Touch("click " + popup + "nextLvGroup/bt_nextLv_buy"));

            // The upgrade is first recorded as in progress, and then the cash drops by its cost.
            Assert.True(Until(() => UserManager.Instance.ClubData.CurrentFacilityUpgrade == FacilityType.Stadium, 15), Screen());
            Assert.True(Until(() => TopBar("moneyValueText") == cash - cost, 5), Screen());
            // A level-1 stadium is built in seconds.
            Assert.True(Until(() => UserManager.Instance.ClubData.Ground[FacilityType.Stadium] == 2, 15), Screen());
        }

        [Fact]
        public void J20BoughtItemPackAddsItsItemsForItsTokens()
        {
            // #2 is the second health-pack row; below it is matched with the pack at index 1 of
            // the health packs in settings order.
            const string row = "UIManager/canvas/ItemPackPopup/healthPackContent/packageNode(Clone)#2/";
            LogInAndSettle();
            Assert.Equal("", Touch("click TopMenu/healthButton"));
            Assert.True(Until(() => Screen().Contains(row + "BuyButton [button]"), 10), Screen());
            var pack = DataManager.Instance.InAppItemSettings.InAppItemPackage.Values.Where(p => p.ItemType == DataManager.InAppItemType.HealthPack).ElementAt(1);
            decimal tokens = TopBar("tokenValueText"), health = TopBar("healthValueText");
            // The row must show that pack's cost, which confirms the row and the pack agree.
            Assert.Contains(row + "CostText \"" + pack.Cost + "\"", Screen());
            Assert.Equal("", Touch("click " + row + "BuyButton"));

            // The health count rises by the pack's amount and the tokens fall by its cost.
            Assert.True(Until(() => TopBar("healthValueText") == health + pack.Amount, 10), Screen());
            Assert.Equal(tokens - pack.Cost, TopBar("tokenValueText"));
        }

        [Fact]
        public void J20PackDearerThanTheTokensOpensTheTokenPacksAndBuysNothing()
        {
            const string health = "UIManager/canvas/ItemPackPopup/healthPackContent/packageNode(Clone)";
            LogInAndSettle();
            Assert.Equal("", Touch("click TopMenu/healthButton"));
            Assert.True(Until(() => Screen().Contains(health + "/BuyButton [button]"), 10), Screen());
            var packs = DataManager.Instance.InAppItemSettings.InAppItemPackage.Values.Where(p => p.ItemType == DataManager.InAppItemType.HealthPack).ToList();
            // The first health pack dearer than the user's goldCoin; its zero-based index plus one
            // is the row's #n, just as #2 above is index 1.
            var dear = packs.FindIndex(p => p.Cost > UserManager.Instance.UserData.goldCoin);
            Assert.True(dear >= 0, "the seed has no health pack dearer than the tokens");
            // Kept to show that the refused purchase added nothing.
            var packsBefore = UserManager.Instance.UserData.healthPacks;
            Assert.Equal("", Touch("click " + health + "#" + (dear + 1) + "/BuyButton"));

            // Instead of buying, the tap opens the token pack popup.
            Assert.True(Until(() => Screen().Contains("UIManager/canvas/TokenPackPopup/"), 5), Screen());
            // Pause so that a late purchase would have time to show before the count is compared.
            Until(() => false, 2);
            Assert.Equal(packsBefore, UserManager.Instance.UserData.healthPacks);
        }
    }
}
