/*
 * Drives one cup card in the cup lobby. SetData copies a CupLobbyData's times, scores and prizes
 * into the card, and each frame Update compares server time with the cup's start and end to pick a
 * state, refresh the countdown and show or hide the timer, play button and calculating text. The
 * last CALCULATION_TIME minutes before the end form a calculating phase with play closed. When the
 * end passes, the card asks CupMatchesUI to reload lobby info once, unless other UI work is busy.
 * Buttons lead to the leaderboard popup or, through static fields on CupMatchesUI, to the
 * play-flow popups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CupMatchNode : MonoBehaviour
{
    /// <summary>
    /// Derived from server time in GetCurrentState. Finished is set only by OnMatchFinished and,
    /// like Undefined, makes UpdateTimer return at once.
    /// </summary>
    public enum CupMatchState
    {
        Undefined = -1,
        Wait = 0,
        OnGoing = 1,
        Calculating = 2,
        ClaimRewards = 3,
        Finished = 4
    }

    [SerializeField] private Image headerBg;
    [SerializeField] private Color colorYourScore;
    [SerializeField] private Color colorOtherScore;
    [SerializeField] private Image topScoreIcon;
    [SerializeField] private TextMeshProUGUI scoreNum1;
    [SerializeField] private Image rewardIcon1;
    [SerializeField] private TextMeshProUGUI rewardNum1;
    [SerializeField] private TextMeshProUGUI scoreNum2;
    [SerializeField] private Image rewardIcon2;
    [SerializeField] private TextMeshProUGUI rewardNum2;
    [SerializeField] private Button playButton;
    [SerializeField] private Image buttonImage;
    [SerializeField] private Sprite playButtonSprite;
    [SerializeField] private Sprite claimButtonSprite;
    [SerializeField] private RectTransform bodyRect;
    [SerializeField] private TextMeshProUGUI backgroundText;

    [Header("LocalizeText")]
    [SerializeField] private TextMeshProUGUI headerText;
    [SerializeField] private TextMeshProUGUI scoreText1;
    [SerializeField] private TextMeshProUGUI scoreText2;
    [SerializeField] private TextMeshProUGUI rewardTextLeftGroup;
    [SerializeField] private TextMeshProUGUI rewardTextRightGroup;
    [SerializeField] private TextMeshProUGUI SeeScoreboardText;
    [SerializeField] private TextMeshProUGUI timerLabel;
    [SerializeField] private TextMeshProUGUI rewardsText;
    [SerializeField] private TextMeshProUGUI buttonText;

    [Header("HighLightBlocks For Tutorial")]
    [SerializeField] private GameObject highLightBlocks;
    [SerializeField] private GameObject highLightRewardLeft;
    [SerializeField] private GameObject arrowTutorial;

    /// <summary>
    /// A place of 0 means the player has no place yet; SetScore uses it to decide when a score is
    /// replaced by TEXT_UNDEFINED_SCORE.
    /// </summary>
    private const int UNDEFINED_PLACE = 0;
    private const string TEXT_UNDEFINED_SCORE = "-";
    private const int CALCULATION_TIME = 5; // Minutes

    /// <summary>
    /// Starts as Undefined so UpdateTimer does nothing until SetData or SetState gives the card a
    /// real state.
    /// </summary>
    private CupMatchState state = CupMatchState.Undefined;
    private CupMatchType type = CupMatchType.Undefined;
    private System.Guid cupId = System.Guid.Empty;
    private System.DateTime startTime;
    private System.DateTime endTime;

    /// <summary>
    /// Picked by SetType from the cup length; an Undefined type leaves headerBg's colour as it was.
    /// </summary>
    private static Color headerBgColorOneHour = new Color(232f / 255f, 200f / 255f, 51f / 255f);
    private static Color headerBgColorTwoHours = new Color(232f / 255f, 154f / 255f, 51f / 255f);
    private static Color headerBgColorFourHours = new Color(232f / 255f, 118f / 255f, 52f / 255f);

    [SerializeField] private bool isOpenClub = true; // false to show activation text

    /// <summary>
    /// Matched exactly by GetCupMatchType(string).
    /// </summary>
    private const string CUP_NAME_1_HOUR = "1 Hour(s) Cup";
    private const string CUP_NAME_2_HOURS = "2 Hour(s) Cup";
    private const string CUP_NAME_4_HOURS = "4 Hour(s) Cup";

    // Use this for initialization
    void Start()
    {
        // SetBackgroundText takes a localization key, not display text; this text is visible only
        // while SetOpenPlayClub hides the body.
        SetBackgroundText(LocalizationKeys.Menu.cup_lobby_status_comming_soon);
    }

    // Update is called once per frame
    private void Update()
    {
        UpdateTimer();
    }

    /// <summary>
    /// Order matters: the times must be stored before SetState(GetCurrentState()) reads them, and
    /// the type must be set before SetLocalizedText builds the header from it.
    /// </summary>
    public void SetData(CupLobbyData data)
    {
        this.cupId = data.id;
        this.endTime = data.EndTime;
        this.startTime = data.StartTime;
        SetType(GetCupMatchType(data));

        int yourScore = data.MyPoints;
        int opponentScore = data.LeaderPoints;
        int yourPlace = data.MyPlace;
        int opponentPlace = data.LeaderPlace;
        int yourRewardNum = data.MyPrize;
        int opponentRewardNum = data.LeaderPrize;

        SetScore(yourScore, opponentScore, yourPlace, opponentPlace, yourRewardNum, opponentRewardNum);

        SetState(GetCurrentState());
        SetLocalizedText();
        // Applied last; when false the body with scores is hidden and only the background text
        // shows.
        SetOpenPlayClub(data.isOpenClub);
    }

    private void SetLocalizedText()
    {
        // Header is the localized cup type name, upper-cased.
        string key = NetworkKeys.GetCupMatchTypeKey(type);
        string cupTypeText = Singleton<LocalizationManager>.Instance.GetText(key);
        headerText.text = cupTypeText.ToUpper();

        rewardTextLeftGroup.text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.cup_lobby_reward);
        rewardTextRightGroup.text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.cup_lobby_reward);
        SeeScoreboardText.text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.cup_lobby_see_scoreboard);
        rewardsText.text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.cup_lobby_calculating_desc);
    }

    /// <summary>
    /// Fills two rows and colours the row that is yours with colorYourScore. The top row is the cup
    /// leader unless you are first; then you are on top and the lower row shows second place.
    /// Example: yourPlace 3 and a leader with 120 points gives a top row of first-place label with
    /// 120 and your own score in the lower row.
    /// </summary>
    public void SetScore(int yourScore, int opponentScore, int yourPlace, int opponentPlace, int yourRewardNum, int opponentRewardNum)
    {
        // No place yet: leader on top, shown as "-" if the leader has no place either; your row
        // shows "-" whatever yourScore is, though your prize number is still shown.
        if (yourPlace == UNDEFINED_PLACE)
        {
            scoreText1.text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.cup_lobby_first_place_score);
            scoreNum1.text = opponentPlace == UNDEFINED_PLACE ? TEXT_UNDEFINED_SCORE : opponentScore.ToString();
            rewardNum1.text = opponentRewardNum.ToString();

            scoreText2.text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.cup_lobby_your_score);
            scoreNum2.text = TEXT_UNDEFINED_SCORE;
            rewardNum2.text = yourRewardNum.ToString();

            scoreNum1.color = colorOtherScore;
            scoreNum2.color = colorYourScore;

        }
        else if (yourPlace == 1)
        {
            // You lead, so your row moves to the top and the opponent values are labelled as
            // second place.
            scoreText1.text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.cup_lobby_your_score);
            scoreNum1.text = yourScore.ToString();
            rewardNum1.text = yourRewardNum.ToString();

            scoreText2.text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.cup_lobby_second_place_score);
            scoreNum2.text = opponentPlace == UNDEFINED_PLACE ? TEXT_UNDEFINED_SCORE : opponentScore.ToString();
            rewardNum2.text = opponentRewardNum.ToString();

            scoreNum1.color = colorYourScore;
            scoreNum2.color = colorOtherScore;
        }
        else
        {
            // Any other place: leader on top and your real score below; opponentPlace is not
            // checked in this branch.
            scoreText1.text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.cup_lobby_first_place_score);
            scoreNum1.text = opponentScore.ToString();
            rewardNum1.text = opponentRewardNum.ToString();

            scoreText2.text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.cup_lobby_your_score);
            scoreNum2.text = yourScore.ToString();
            rewardNum2.text = yourRewardNum.ToString();

            scoreNum1.color = colorOtherScore;
            scoreNum2.color = colorYourScore;
        }
    }

    /// <summary>
    /// Once the end time passes it shows zeros, sets ClaimRewards and calls OnMatchFinished. If
    /// that call returns early because the UI is busy, state stays ClaimRewards, so the same path
    /// runs again next frame until the refresh is started and state becomes Finished.
    /// </summary>
    private void UpdateTimer()
    {
        if (state == CupMatchState.Undefined || state == CupMatchState.Finished)
        {
            return;
        }

        DateTime now = Singleton<DataManager>.Instance.ServerTime;
        // Start of the calculating window. Example: endTime 14:00 gives 13:55; at 13:57 the label
        // uses the calculating prefix and counts 00:03:00 down to 14:00.
        DateTime matchEndTime = endTime.AddMinutes(-CALCULATION_TIME);

        if (now >= endTime)
        {
            timerLabel.text = "00:00:00";
            SetState(CupMatchState.ClaimRewards);
            OnMatchFinished();
            return;
        }

        // Re-applied every frame, so phase changes and the look of the button under
        // CupMatchesUI.isLockedPlayButton take effect within a frame.
        SetState(GetCurrentState());

        string calculatingText = string.Empty;

        // Prefix for the countdown; it is joined to the time with no separator.
        if (now < startTime)
        {
            calculatingText = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.cup_lobby_waiting);
        }
        else if (now < matchEndTime)
        {
            calculatingText = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.cup_lobby_ongoing);
        }
        else if (now < endTime)
        {
            calculatingText = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.cup_lobby_calculating);
        }

        // Before the start it counts down to startTime; in both the ongoing and calculating phases
        // it counts down to endTime, not to the calculating boundary.
        TimeSpan time = new TimeSpan();

        if (now < startTime)
        {
            time = startTime - now;
        }
        else if (now < endTime)
        {
            time = endTime - now;
        }

        // Only the hours, minutes and seconds parts of the span are shown, so whole days would not
        // appear.
        int hours = time.Hours;
        int mins = time.Minutes;
        int secs = time.Seconds;

        string timerString = string.Format("{0:00}:{1:00}:{2:00}", hours, mins, secs);
        timerLabel.text = calculatingText + timerString;
    }

    /// <summary>
    /// Same boundaries as UpdateTimer: before startTime is Wait, before endTime minus
    /// CALCULATION_TIME is OnGoing, before endTime is Calculating, after that ClaimRewards. It
    /// never returns Finished.
    /// </summary>
    private CupMatchState GetCurrentState()
    {
        DateTime now = Singleton<DataManager>.Instance.ServerTime;
        DateTime matchEndTime = endTime.AddMinutes(-CALCULATION_TIME);

        if (now < startTime)
        {
            return CupMatchState.Wait;
        }
        else if (now < matchEndTime)
        {
            return CupMatchState.OnGoing;
        }
        else if (now >= matchEndTime && now < endTime)
        {
            return CupMatchState.Calculating;
        }
        else if (now >= endTime)
        {
            return CupMatchState.ClaimRewards;
        }

        return CupMatchState.Undefined;
    }

    /// <summary>
    /// The stored type is read later for the header, play button and leaderboard title.
    /// </summary>
    public void SetType(CupMatchType type)
    {
        this.type = type;
        switch (type)
        {
            case CupMatchType.OneHour:
                headerBg.color = headerBgColorOneHour;
                break;
            case CupMatchType.TwoHours:
                headerBg.color = headerBgColorTwoHours;
                break;
            case CupMatchType.FourHours:
                headerBg.color = headerBgColorFourHours;
                break;
        }
    }

    /// <summary>
    /// Only Wait, OnGoing, Calculating and ClaimRewards change visibility; Undefined and Finished
    /// just store the value and leave the UI as it is. In OnGoing the button gets the
    /// claim-daily-rewards look while CupMatchesUI.isLockedPlayButton is set, otherwise the play
    /// look.
    /// </summary>
    public void SetState(CupMatchState state)
    {
        this.state = state;

        if (state == CupMatchState.Wait)
        {
            timerLabel.gameObject.SetActive(true);
            playButton.gameObject.SetActive(false);
            rewardsText.gameObject.SetActive(false);
        }
        else if (state == CupMatchState.OnGoing)
        {
            timerLabel.gameObject.SetActive(true);
            playButton.gameObject.SetActive(true);
            if (CupMatchesUI.isLockedPlayButton)
            {
                SetClaimDailyRewardsButton();
            }
            else
            {
                SetPlayButton(type);
            }
            rewardsText.gameObject.SetActive(false);
        }
        else if (state == CupMatchState.Calculating)
        {
            timerLabel.gameObject.SetActive(true);
            playButton.gameObject.SetActive(false);
            rewardsText.gameObject.SetActive(true);
        }
        else if (state == CupMatchState.ClaimRewards)
        {
            timerLabel.gameObject.SetActive(false);
            playButton.gameObject.SetActive(false);
            rewardsText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Button text fills the localized play template with the upper-cased cup type name.
    /// </summary>
    private void SetPlayButton(CupMatchType type)
    {
        buttonImage.sprite = playButtonSprite;
        string cupTypeText = Singleton<LocalizationManager>.Instance.GetText(NetworkKeys.GetCupMatchTypeKey(type));
        buttonText.text = string.Format(Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.cup_lobby_play_button), cupTypeText.ToUpper());
    }

    private void SetClaimDailyRewardsButton()
    {
        buttonImage.sprite = claimButtonSprite;
        buttonText.text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.cup_lobby_claim_daily_rewards_button);
    }

    /// <summary>
    /// Enabling recomputes the state from server time, so the button shows only in OnGoing;
    /// disabling swaps the button to the claim look without hiding it.
    /// </summary>
    public void SetEnabledPlayButton(bool enabled, float delay = 0f)
    {
        if (enabled)
        {
            SetState(GetCurrentState());
        }
        else
        {
            SetClaimDailyRewardsButton();
        }
    }

    public void OnSeeScoreboardClicked()
    {
        // The loader stays up while the leaderboard for this cupId is requested.
        LoaderPopup.Show();
        // The callback builds the popup only when the request succeeds.
        NetworkController.Instance.GetCupLeaderboard(cupId, (success, data) =>
        {
            Debug.Log(success);
            Debug.Log(data);
            if (!success)
            {
                LoaderPopup.Hide();
                return;
            }

            // Reads the leaderboard entry from the response; the popup is titled with the
            // localized cup type and counts down to this cup's endTime.
            CupLeaderboard
 cupLeaderboardResponse = NetworkResponseHelper.GetData<CupLeaderboard>(NetworkKeys.leaderboard, data);

            BasePopup popup = UIManager.inst.SpawnPopup("CupLeaderBoardPopup");
            CupLeaderBoardPopup leaderboardPopup = popup.GetComponent<CupLeaderBoardPopup>();

            string key = NetworkKeys.GetCupMatchTypeKey(type);
            string cupTypeText = Singleton<LocalizationManager>.Instance.GetText(key);
            leaderboardPopup.PopulateData(cupTypeText, cupId, cupLeaderboardResponse, false);
            leaderboardPopup.SetDateTimeCountDown(endTime);
            CupMatchesUI.inst.SetLobbyInfo(false);
        });
    }

    public void OnButtonClicked()
    {
        // Clicks do nothing while the play button is locked or outside OnGoing.
        if (CupMatchesUI.isLockedPlayButton)
        {
            return;
        }
        if (state == CupMatchState.OnGoing)
        {
            OnPlayButtonClicked();
        }
    }

    private void OnPlayButtonClicked()
    {
        // Records this card in CupMatchesUI.cupToBePlayed first; PlayCup runs here only if
        // CheckLeagueMatchDuringCupPopup did not set isShowLeagueMatchDuringCupPopup.
        CupMatchesUI.cupToBePlayed = this;
        CupMatchesUI.CheckLeagueMatchDuringCupPopup(startTime, endTime);
        if (!CupMatchesUI.isShowLeagueMatchDuringCupPopup)
        {
            PlayCup();
        }
    }

    public void PlayCup()
    {
        // Publishes the chosen cup for the popups; cupLockTime is the start of the calculating
        // window. Tired players are checked first, then injured ones, and the confirm popup opens
        // only when neither is found.
        CupMatchesUI.selectedCupId = cupId;
        CupMatchesUI.selectedCupType = type;
        CupMatchesUI.cupLockTime = endTime.AddMinutes(-CALCULATION_TIME);


        if (CupMatchesUI.HasTiredPlayer())
        {
            CupMatchesUI.ShowPopup("CupTiredPlayerPopup", 0f);
        }
        else if (CupMatchesUI.HasInjuredPlayer())
        {
            CupMatchesUI.ShowPopup("CupInjuredPlayerPopup", 0f);
        }
        else
        {
            CupMatchesUI.ShowPopup("CupConfirmPopup", 0f);
        }
    }

    private void OnMatchFinished()
    {
        // Can't process now
        if (CupMatchesUI.isDoingNetworkRequest || CupMatchesUI.isLockedAllUi
            || CupMatchesUI.isReceivingRewards
            || CupMatchesUI.isShowLeagueMatchDuringCupPopup
            || UIManager.inst.HasActivePopup()) return;

        // State is set to Finished right after starting the coroutine, so the lobby refresh is
        // requested only once; the busy flag keeps a card ending in the same frame from asking too.
        CupMatchesUI.isDoingNetworkRequest = true;
        StartCoroutine(DoSetLobbyInofo(1.0f));

        state = CupMatchState.Finished;
    }

    /// <summary>
    /// Waits delay seconds in a coroutine on this component before asking CupMatchesUI to reload
    /// lobby info.
    /// </summary>
    private IEnumerator DoSetLobbyInofo(float delay)
    {
        yield return new WaitForSeconds(delay);
        CupMatchesUI.inst.SetLobbyInfo(false);
    }

    /// <summary>
    /// Uses whole hours between start and end, truncated: 1.5 hours gives 1 and OneHour, 3 hours
    /// gives Undefined, as does anything under one hour.
    /// </summary>
    public static CupMatchType GetCupMatchType(CupLobbyData data)
    {
        CupMatchType type = CupMatchType.Undefined;
        switch ((int)(data.EndTime - data.StartTime).TotalHours)
        {
            case 0:
                break;
            case 1:
                type = CupMatchType.OneHour;
                break;
            case 2:
                type = CupMatchType.TwoHours;
                break;
            case 4:
                type = CupMatchType.FourHours;
                break;
            default:
                break;
        }
        return type;
    }

    /// <summary>
    /// Any name other than the three CUP_NAME constants falls back to TwoHours.
    /// </summary>
    public static CupMatchType GetCupMatchType(string name)
    {
        CupMatchType type = CupMatchType.TwoHours;
        switch (name)
        {
            case CUP_NAME_1_HOUR:
                type = CupMatchType.OneHour;
                break;
            case CUP_NAME_2_HOURS:
                type = CupMatchType.TwoHours;
                break;
            case CUP_NAME_4_HOURS:
                type = CupMatchType.FourHours;
                break;
            default:
                break;
        }
        return type;
    }

    public void SetOpenPlayClub(bool isOpen)
    {
        // The stored flag gates the tutorial highlights; body and background text are shown one at
        // a time.
        this.isOpenClub = isOpen;
        bodyRect.gameObject.SetActive(isOpen);
        backgroundText.gameObject.SetActive(!isOpen);
    }

    public void SetBackgroundText(string text)
    {
        this.backgroundText.text = Singleton<LocalizationManager>.Instance.GetText(text);
    }

    // -------------- Tutorial -------------
    public void SetHighLightReward(bool isActive)
    {
        // On a closed card the arrow is hidden and the reward highlight is forced on regardless of
        // isActive, with a warning. On an open card the arrow and highlight are always opposite.
        if (!isOpenClub)
        {
            arrowTutorial.SetActive(false);
            highLightRewardLeft.SetActive(true);
            Debug.LogWarning("CupMatchNode isn't open so it can't highlight reward");
            return;
        }

        arrowTutorial.SetActive(!isActive);
        highLightRewardLeft.SetActive(isActive);
    }

    public void SetHighLightBlock(bool isActive)
    {
        // A closed card never shows the block highlight.
        if (!isOpenClub)
        {
            highLightBlocks.SetActive(false);
            return;
        }

        highLightBlocks.SetActive(isActive);
    }
}
