/*
 * Drives training and its physio centre after a fresh login, through the host's text commands, and
 * checks the screens and the managers' data. OpenTraining is the shared start: it logs in, closes
 * the compensation popup if it appears within its wait, lets the reward land, and opens the
 * training page. One test picks players, drags a drill into a slot, starts the session, skips its
 * animation and reads the report. The other test pays for a rest through an ad instead of a stored
 * pack.
 */
using Xunit;

namespace Game.Tests
{
    /// <summary>Training (J7) and rewarded ads (J21) from the start, through the host's touch commands.</summary>
    public class TrainingJobTests : HostSession
    {
        /// <summary>
        /// Main holds the page's buttons and Sub holds the sub-pages they open; both end with a
        /// slash.
        /// </summary>
        const string Main = "MainMenu/contentGroup/Training/mainPage/", Sub = "MainMenu/contentGroup/Training/subPageGroup/";

        /// <summary>Logs in, closes the welcome (compensation) popup, whose reward changes the item counts, and opens training.</summary>
        void OpenTraining()
        {
            LogIn();
            // Until reports whether its condition was met, so the popup is closed only if it
            // appeared within 10.
            if (Until(() => Screen().Contains("CompensatePopup/doneButton"), 10)) Touch("click UIManager/canvas/CompensatePopup/doneButton");
            Until(() => false, 3);
            Touch("click MainMenu/training");
            Assert.True(Until(() => Screen().Contains(Main + "selectPlayersButton"), 10), Screen());
        }

        [Fact]
        public void J7TwoPickedPlayersTrainADraggedDrillAndTheReportShowsEachOnesGain()
        {
            const string rows = Sub + "selectPlayersContent/tableScroll/playerTableContent/playerNode(Clone)";
            const string report = "UIManager/canvas/TrainingReportPopup/tableScroll/tableContent/playerNode(Clone)";
            OpenTraining();
            // Before players and drills are chosen, the start button refuses taps, and the reply
            // says why.
            Assert.Contains("can't be tapped", Touch("click " + Main + "startTrainingButton"));
            Touch("click " + Main + "selectPlayersButton");
            Assert.True(Until(() => Screen().Contains(rows + "#2/selectToggle"), 10), Screen());
            Assert.Equal("", Touch("click " + rows + "#1/selectToggle"));
            Assert.Equal("", Touch("click " + rows + "#2/selectToggle"));
            Assert.Equal("", Touch("click TopMenu/trainingDoneButton"));
            Assert.Equal("", Touch("click " + Main + "selectDrillsButton"));
            // A drag command names the source drill first and the target slot second.
            Assert.Equal("", Touch("drag " + Sub + "selectDrillContent/battingContent/content/BattingNets " + Sub + "selectDrillContent/slots/slot1"));
            Assert.Equal("", Touch("click " + Sub + "selectDrillContent/finishButton"));

            Assert.Equal("", Touch("click " + Main + "startTrainingButton"));
            // A tap on the session skips its animation: the stopwatch is full at once.
            Assert.True(Until(() => Touch("click " + Sub + "startTrainingContent") == "", 10), Screen());
            Assert.Equal(1f, Host.Commands.Find(Sub + "startTrainingContent/stopWatchBackGround").GetComponent<UnityEngine.UI.Image>().fillAmount);

            // The row path with no index and the #2 row both show the gain, and no #3 row exists,
            // so only the two picked players appear.
            Assert.True(Until(() => Screen().Contains(report + "#2/uiNodePerformance/performanceAttributeGroup/attributes1Text \"+1% Batting\""), 30), Screen());
            Assert.Contains(report + "/uiNodePerformance/performanceAttributeGroup/attributes1Text \"+1% Batting\"", Screen());
            Assert.DoesNotContain(report + "#3", Screen());
            // The day's one session (the client's config) earns the sponsors' reward; the drill's bonus XP reads 0-100.
            Assert.True(UserManager.Instance.SquadData.TrainingRewardReadyToClaimed);
            // The bonus is read from the manager's after-training table, keyed by the drill's
            // display name.
            Assert.Equal(20f, TrainingManager.Instance.TrainingBonusesAfter["Batting Nets"].PercentXP);
        }

        [Fact]
        public void J21AnAdInThePhysioCentreGivesTheRestPackThatItsRecoveryUses()
        {
            const string row = Sub + "physioCenterContent/tableContent/physioCenterNode(Clone)";
            OpenTraining();
            Touch("click " + Main + "physioCenterButton");
            Assert.True(Until(() => Screen().Contains(row + "/plusButton"), 10), Screen());
            // The player is taken from the first physio row's component, and its condition is
            // recorded before any rest.
            var player = Host.Commands.Find(row).GetComponent<TrainingPhysioCenterNode>().Player;
            int packs = UserManager.Instance.UserData.recoveryPacks, condition = player.ConditionInt;
            Assert.Equal("", Touch("click " + row + "/plusButton"));

            Assert.Equal("", Touch("click " + Sub + "physioCenterContent/hireContent/VdoButton"));

            // The expected condition is the starting condition plus the manager's per-pack
            // increase, so 60 with an increase of 20 waits for 80.
            var rested = condition + TrainingManager.Instance.ConditionIncreasePerRestPack;
            Assert.True(Until(() => UserManager.Instance.SquadData.GetPlayerData(player.ID).ConditionInt == rested, 15), Screen());
            // The pack count is unchanged, because the pack the ad gave is spent on this recovery.
            Assert.Equal(packs, UserManager.Instance.UserData.recoveryPacks);
        }
    }
}
