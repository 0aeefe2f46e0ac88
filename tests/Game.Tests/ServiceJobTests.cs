/*
 * Runs the service flows from a fresh login through the host's commands: compensation, daily
 * reward, social login, back key and session timeout, options, help, badges and notifications,
 * rate-us and tutorial state. The helpers build on each other. LogInToCompensation waits for the
 * compensation popup that the login raises. PastDailyReward closes that popup and waits for Home's
 * daily-reward flag, so the tests after it start from a home screen where both start-up popups are
 * finished. Assertions compare the screen dump with the managers' live values. Money rebuilds the
 * top menu's cash text from the current balance, so it stays correct after any grant.
 */
using System;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>The service jobs (J22-J30) from the start, through the host's touch commands.</summary>
    public class ServiceJobTests : HostSession
    {
        /// <summary>
        /// Both prefixes end with a slash so that popup and control names can be appended directly.
        /// </summary>
        const string Popups = "UIManager/canvas/", Options = "MainMenu/contentGroup/Option/";

        /// <summary>
        /// Uses the default FormatNumberToMillions, which keeps two decimals for millions, as in
        /// "1.23M", and groups digits with commas below a million, as in "950,000".
        /// </summary>
        static string Money() => "TopMenu/moneyValueText \"" + ((decimal)UserManager.Instance.UserData.money).FormatNumberToMillions() + "\"";

        /// <summary>Logs in and waits for the compensation popup that the login brings.</summary>
        void LogInToCompensation()
        {
            LogIn();
            // The longer limit of 20 covers the whole login before the popup appears.
            Assert.True(Until(() => Screen().Contains(Popups + "CompensatePopup/doneButton"), 20), Screen());
        }

        /// <summary>Accepts the compensation; the daily reward then plays and is granted.</summary>
        void PastDailyReward()
        {
            LogInToCompensation();
            Touch("click " + Popups + "CompensatePopup/doneButton");
            Assert.True(Until(() => Home.isDailyRewardProcessDone, 20), Screen());
            // The condition never holds, so this only waits out its limit and lets the reward
            // animation finish.
            Until(() => false, 2);
        }

        [Fact]
        public void J23CompensationIsClaimedShownAndAddedToTheTopMenu()
        {
            LogInToCompensation();
            var cash = UserManager.Instance.UserData.money;
            // The amount is checked on the popup before it is closed, because the cash is credited
            // only when the popup closes.
            Assert.Contains(Popups + "CompensatePopup/moneyText \"1,000\"", Screen());

            Touch("click " + Popups + "CompensatePopup/doneButton");
            // There is no wait here: the credit is already in UserData when the touch returns, and
            // only the top-menu text is waited for.
            Assert.Equal(cash + 1000, UserManager.Instance.UserData.money);
            Assert.True(Until(() => Screen().Contains(Money()), 10), Screen());
        }

        [Fact]
        public void J22DailyRewardIsClaimedAndItsCashReachesTheTopMenu()
        {
            LogInToCompensation();
            Touch("click " + Popups + "CompensatePopup/doneButton");
            var cash = UserManager.Instance.UserData.money;
            var daily = DataManager.Instance.DailyRewardData;
            var reward = daily.RewardConfig[daily.rewardIndex];
            // The reward at the current index must be cash, or the balance check below would not
            // apply.
            Assert.Equal("Cash", reward.Reward);

            Assert.True(Until(() => Screen().Contains(Popups + "DailyRewardPopup/day1/rewardAmountText"), 10), Screen());
            // The popup's text appearing does not mean the grant is done, so the balance is read
            // only after the process flag is set.
            Assert.True(Until(() => Home.isDailyRewardProcessDone, 15), Screen());
            Assert.Equal(cash + (decimal)reward.Amount, UserManager.Instance.UserData.money);
            Assert.True(Until(() => Screen().Contains(Money()), 10), Screen());
        }

        [Fact]
        public void J24FacebookConnectGrantsTheRewardAndLogoutAsksForARestart()
        {
            // The social login in this run takes its user from these variables, and finally clears
            // them so later tests in the same process start without them.
            Environment.SetEnvironmentVariable("FB_USER_ID", "fb-test-1");
            Environment.SetEnvironmentVariable("FB_USER_NAME", "Sam Carter");
            try
            {
                PastDailyReward();
                var tokens = UserManager.Instance.UserData.goldCoin;
                Assert.Equal("", Touch("click MainMenu/contentGroup/Home/facebookLoginButton"));
                Assert.True(Until(() => Screen().Contains(Popups + "ConnectFacebookCompletePopup/"), 15), Screen());
                // The expected count adds the "Token" entry of the login reward table, cast to
                // int.
                Assert.Equal(tokens + (int)FacebookHelper.FacebookLoginReward["Token"], UserManager.Instance.UserData.goldCoin);
                Assert.True(UserManager.Instance.UserData.BindFBID);

                Touch("click MainMenu/option");
                Until(() => false, 1);
                Assert.Equal("", Touch("click " + Options + "facebookLogOutButton"));
                Until(() => false, 1);
                Touch("click " + Popups + "ConfirmPopup/confirmButton");
                // After the logout is confirmed, the network error popup with its logged-out
                // message is how the game asks for a restart.
                Assert.True(Until(() => Screen().Contains("NetworkErrorPopup/MessageText \"You have logged out."), 5), Screen());
            }
            finally
            {
                Environment.SetEnvironmentVariable("FB_USER_ID", null);
                Environment.SetEnvironmentVariable("FB_USER_NAME", null);
            }
        }

        [Fact]
        public void J30BackKeyAsksToQuitAndALongPauseTimesOutToARestart()
        {
            PastDailyReward();
            Touch("key Escape");
            Assert.True(Until(() => Screen().Contains("QuitConfirmationPopup/container/content/info_text \"Do you want to quit?\""), 5), Screen());
            Touch("click QuitConfirmationPopup/container/content/keepPlayingBtn");

            // NetworkController measures the pause on the wall clock: the pause is moved 301 s back.
            Engine.SendPause(true);
            // The pause is sent first so that the game records its own pause time, which is then
            // overwritten. On unpause, the game reads a pause of 301 seconds.
            Engine.SetField(NetworkController.Instance, "OnPausedTime", DateTime.Now.AddSeconds(-301));
            Engine.SendPause(false);
            Assert.True(Until(() => Screen().Contains("NetworkErrorPopup/TitleText \"Session has timed out\""), 5), Screen());

            Until(() => false, 1);
            Assert.Equal("", Touch("click " + Popups + "NetworkErrorPopup/RetryConnectBtn"));
            // The restart is checked in two steps. Leaving MainScene proves a reload happened, and
            // returning to it proves the game logged in again.
            Assert.True(Until(() => !InScene("MainScene"), 5), "the restart did not leave MainScene");
            Assert.True(Until(() => InScene("MainScene"), 60), "the restart did not log in again");
        }

        [Fact]
        public void J25OptionsSwitchLanguageMuteSoundAndShowTheTerms()
        {
            PastDailyReward();
            Touch("click MainMenu/option");
            Until(() => false, 1);
            Touch("click " + Options + "editButton");
            Assert.Equal("", Touch("click " + Options + "languageEditGroup/thaiToggle"));
            Touch("click " + Options + "languageEditGroup/saveButton");
            // The language is read straight after save, so save applies it at once, with no wait.
            Assert.Equal("TH", LocalizationManager.Instance.CurrentLangID);
            Assert.Contains(Options + "languageTypeText \"ภาษาไทย\"", Screen());
            Assert.Contains("MainMenu/home/buttonNameText \"หน้าแรก\"", Screen());

            Touch("click " + Options + "SfxToggle");
            Touch("click " + Options + "MusicToggle");
            // Both toggles start unmuted, so a single tap on each must leave both muted.
            Assert.True(SoundManager.Instance.SFXMuted && SoundManager.Instance.BGMMuted);

            Touch("click " + Options + "termOfServiceButton");
            Assert.True(Until(() => Screen().Contains(Popups + "TermOfServicePopup/closeButton"), 5), Screen());

            // The language chosen holds over the next launch.
            Relaunch();
            Assert.True(Until(() => InScene("MainScene"), 90), "the relaunch did not log in again");
            Assert.Equal("TH", LocalizationManager.Instance.CurrentLangID);
            Until(() => false, 2);
            Touch("click MainMenu/option");
            Until(() => false, 1);
            Touch("click " + Options + "editButton");
            // After the relaunch, the toggle's state is read from the "[toggle on]" marker in the
            // screen dump.
            Assert.Contains(Options + "languageEditGroup/thaiToggle [toggle on]", Screen());
        }

        [Fact]
        public void J31InfoButtonOpensTheHelpOfThePageOnScreen()
        {
            LogIn();
            Assert.Equal("", Touch("click TopMenu/tutorialButton"));
            var info = UnityEngine.Object.FindObjectOfType<InfoPopup>();
            // The popup is found as a scene object, and popupActive shows it is open rather than
            // only created.
            Assert.True(info != null && info.popupActive, Screen());
            // Only the home section is active, which shows the help matches the page on screen at
            // login.
            Assert.True(info.transform.Find("home").gameObject.activeSelf);
            Assert.False(info.transform.Find("squad").gameObject.activeSelf);
        }

        [Fact]
        public void J27BadgesCountTheTrainingLeftAndThePauseSchedulesTheReminder()
        {
            PastDailyReward();
            // The badge shows the trainings left today: the daily minimum minus the trainings
            // done, so a minimum of 3 with 1 done shows "2".
            int train = DataManager.Instance.TrainingSettings.MinimumTrainPerDay - UserManager.Instance.SquadData.TrainingCount;
            Assert.Contains("MainMenu/training/notificationGroup/notificationText \"" + train + "\"", Screen());
            // The daily reward reminder is already scheduled once the reward flow has finished.
            Assert.Contains(NotificationManager.Scheduled, n => n.Title == LocalizationManager.Instance.GetText("daily_reward_title"));

            var quitReminder = LocalizationManager.Instance.GetText("cup_quit_before_play_title");
            Engine.SendPause(true);
            // The quit reminder is scheduled on pause and removed on resume, so it exists only
            // while the game is paused.
            Assert.Contains(NotificationManager.Scheduled, n => n.Title == quitReminder);
            Engine.SendPause(false);
            Assert.DoesNotContain(NotificationManager.Scheduled, n => n.Title == quitReminder);
        }

        [Fact]
        public void J26RateUsLaterTakesFeedbackAndThanks()
        {
            PastDailyReward();
            Touch("click MainMenu/option");
            Until(() => false, 1);
            Touch("click " + Options + "rateUsButton");
            Assert.True(Until(() => Screen().Contains(Popups + "RateUsPopup/laterButton"), 5), Screen());
            Touch("click " + Popups + "RateUsPopup/laterButton");
            Until(() => false, 1);
            Assert.Contains(Popups + "RateUsImprovementPopup/", Screen());
            Assert.Equal("", Touch("click " + Popups + "RateUsImprovementPopup/choiceToggleGroup/Toggle2"));
            Touch("type " + Popups + "RateUsImprovementPopup/commentInputField More cups please");
            Assert.Equal("", Touch("click " + Popups + "RateUsImprovementPopup/sendButton"));

            Assert.True(Until(() => Screen().Contains(Popups + "RateUsResultPopup/thankyouText"), 5), Screen());
            // Sending feedback replaces the improvement popup with the thanks popup instead of
            // stacking them.
            Assert.DoesNotContain(Popups + "RateUsImprovementPopup/", Screen());
        }

        [Fact]
        public void J28FinishedTutorialIsSkippedAndTheHomeFlowRuns()
        {
            PastDailyReward();
            // The saved checkpoint text marks the tutorial as finished, so the flags below must
            // skip the tutorial match.
            Assert.Equal("Tutorial Done", UserManager.Instance.UserData.TutorialCheckPoint);
            Assert.True(TutorialManager.Instance.IsTutorialCompleted);
            Assert.False(TutorialManager.Instance.ShowTutorialMatch);
            Assert.True(Home.isCompensateProcessDone);
        }
    }
}
