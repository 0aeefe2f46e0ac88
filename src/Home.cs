/*
 * Runs the home screen. Each time it is enabled, it scrolls to the top and refreshes the
 * next-match preview, the last-match report and the season position from MatchDataManager and the
 * network. It also starts a once-per-session flow: compensation first, then the daily reward.
 * Static flags record how far that flow has got, and OnDestroy resets them along with the static
 * instance. Each frame, Update redirects to the live page while a live match exists, refreshes
 * club tier badges once, and opens a page requested through SetPageToOpenWhenNotBusy when the UI
 * can show external popups. A pending tournament reward is shown once in a popup and then reported
 * to the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Home : BaseContentCanvas
{
    /// <summary>
    /// Set as soon as the compensation and daily-reward flow starts, so later refreshes skip it. It
    /// is cleared only in OnDestroy.
    /// </summary>
    public static bool compensateAndDailyRewardLogin = false;

    [SerializeField] RectTransform homeTutorial;
    [SerializeField] ScrollRect scrollRect;
    [SerializeField] Button facebookLoginButton;

    RectTransform tutorial;

    HomeMatchPreviewContent matchPreviewContent;
    public HomeMatchPreviewContent MatchPreviewContent => matchPreviewContent;

    HomeMatchReportContent matchReportContent;
    HomeSeasonContent seasonContent;

    public static bool isCompensateProcessDone;
    public static bool isDailyRewardProcessDone;
    /// <summary>
    /// Set true at the end of Start and false in OnDestroy.
    /// </summary>
    public static bool isAllowedToSpawnPopup;
    public static bool isPurchaseOrderPending;

    bool alreadyRefreshClubTierAfterStart = false;

    /// <summary>
    /// A page requested for later. UpdatePageToOpenWhenNotBusy consumes it, and OnDisable drops it.
    /// </summary>
    string pageToOpenName;

    string pageToOpenExtraInfo;

    /// <summary>
    /// A next match with this ID is shown as "no match", the same as Guid.Empty.
    /// </summary>
    Guid tutorialMatchID = new Guid("10000000-0000-0000-0000-000000000000");
    
    // Use this for initialization
    void Start()
    {
        if (TimeCapturingHelper.isRecordLoadTimeSegment)
        {
            TimeCapturingHelper.StopCapture(TimeCapturingHelper.changeToSceneKey);
        }
        
        // The loading popup is looked up by name and destroyed once the home screen starts.
        GameObject loadingPopupGameObject = GameObject.Find("LoadingPopup");
        if (loadingPopupGameObject != null)
        {
            Destroy(loadingPopupGameObject.gameObject);
        }
        Init();
        matchPreviewContent = GetComponentInChildren<HomeMatchPreviewContent>(true);
        matchReportContent = GetComponentInChildren<HomeMatchReportContent>(true);
        seasonContent = GetComponentInChildren<HomeSeasonContent>(true);

        // Outside the season the placeholders are shown at once. Otherwise all three sections show
        // a loading state until RefreshDataRoutine fills them.
        if (!MatchDataManager.Instance.IsDuringSeason())
        {
            SetNoMatch();
        }
        else
        {
            matchPreviewContent.SetMatchPreviewLoading();
            matchReportContent.SetMatchReportLoading();
            seasonContent.SetMatchSeasonLoading();
        }

        SoundManager.Instance.Play("bgm");
        
        DisableVersionNumber();

        // The instance is assigned in Start rather than Awake, so Instance is null until this
        // canvas has started.
        instance = this;

        facebookLoginButton.onClick.AddListener(LoginToFacebook);
        
        StartCoroutine(RateUsPopupUtil.InitRateStatus());

        StartCoroutine(JerseyManager.inst.CheckingJerseyTexture());

        isAllowedToSpawnPopup = true;
    }

    private void DisableVersionNumber()
    {
        var versionCanvas = GameObject.Find(LoadingSceneController.versionCanvasName);
        if (versionCanvas == null) return;
        versionCanvas.SetActive(false);
    }

    static Home instance;
    public static Home Instance => instance;

    Coroutine showTournamentRewardCoroutine;
    private static UnityAction<bool> acc;

    void OnDestroy()
    {
        instance = null;
        compensateAndDailyRewardLogin = false;
        isCompensateProcessDone = false;
        isDailyRewardProcessDone = false;
        isAllowedToSpawnPopup = false;
    }


    /// <summary>
    /// The shape of the network reply read under the homePageMatchPreviewData key in
    /// RefreshDataRoutine.
    /// </summary>
    [Serializable]
    public class HomePageData
    {
        public Guid MatchID;
        public CompetitiveType MatchType;
        public DateTime Time;
        public int CurrentPosition;

        public CricketHomePageMatchPreviewClubData HomeClub;
        public CricketHomePageMatchPreviewClubData AwayClub;
    }

    [Serializable]
    public class CricketHomePageMatchPreviewClubData
    {
        public Guid ClubID;
        public string ClubName;
        public ClubEmblemData EmblemData;
        public float ClubCA;
        public float ClubPercentCA;
        public int ClubStar;

        public List<MatchResult> MatchHistories;
        
        public long ClubFame;
        public long WorldRanking;
        
        /// <summary>
        /// Copies only the name, ID and emblem. These are what is needed to refresh cached fixture
        /// entries for the club.
        /// </summary>
        public ClubInfoData GetClubInfoData()
        {
            ClubInfoData clubInfoData = new ClubInfoData();
            clubInfoData.Name = ClubName;
            clubInfoData.ID = ClubID;
            clubInfoData.EmblemData = EmblemData;
            return clubInfoData;
        }
    }

    protected override void SubPageRegister()
    {
        PaginationPanel.inst.SetPaginationPageAmount(0);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        
        RefreshHomePage();
        
        TopMenu.Instance.SetSubtitleMode(false);
        TopMenu.Instance.SetInfoButton(true);
        
        RefreshDisplayFacebookButtons();
    }

    protected override void OnDisable()
    {
        // Disabling returns the scroll to the top and drops any deferred page request, so a
        // request from this visit does not fire on a later one.
        GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
        pageToOpenName = null;
        pageToOpenExtraInfo = null;
    }

    public void SetPageToOpenWhenNotBusy(string pageToOpenName, string pageToOpenExtraInfo = null)
    {
        // The home page cannot be a deferred target. The call only logs a warning, and any earlier
        // request stays in place.
        if (pageToOpenName == "home") 
        {
            Debug.LogWarning("Home: cannot SetPageToOpenWhenNotBusy() using Page.Home!");
            return;
        }
        this.pageToOpenName = pageToOpenName;
        this.pageToOpenExtraInfo = pageToOpenExtraInfo;
    }

    public void RefreshHomePage()
    {
        GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
        PaginationPanel.inst.SetPaginationPageAmount(0);
        StartCoroutine(RefreshDataRoutine());
        // This is a static flow with its own guard, so calling it on every refresh starts it at
        // most once.
        CheckCompensateAndThenDailyReward();
        AchievementManager.Instance.UpdateAchievements(UserManager.Instance.UserData.Achievements);
        TopMenu.Instance.SetSubtitleMode(false);
        TopMenu.Instance.SetInfoButton(true);
    }

    void OnTutorialButtonPress()
    {
        // The tutorial is spawned only when the preview has a match to point at, and only while no
        // tutorial instance exists.
        if (tutorial == null && matchPreviewContent.IsMatchExist())
        {
            tutorial = Instantiate(homeTutorial, UIManager.inst.canvas.GetComponent<Transform>());
            tutorial.gameObject.SetActive(true);
        }
    }

    IEnumerator RefreshDataRoutine()
    {
        // Unity calls OnEnable before Start, and the contents are fetched in Start. So the first
        // refresh waits here until they exist.
        if (matchPreviewContent == null)
        {
            yield return new WaitUntil(() => matchPreviewContent != null);
        }

        // The coroutine field is non-null while a reward popup is pending, so at most one runs at
        // a time.
        if (ShouldShowTournamentReward() && showTournamentRewardCoroutine == null)
            showTournamentRewardCoroutine = StartCoroutine(ShowTournamentReward());

        // Outside the season, or before the tutorial is finished, the routine shows placeholders
        // and stops. SetNoMatch also clears the report.
        if (!MatchDataManager.Instance.IsDuringSeason() ||
            !TutorialManager.Instance.IsTutorialCompleted)
        {
            SetNoMatch();
            yield break;
        }
        
        matchPreviewContent.SetMatchPreviewLoading();
        // The routine waits until fixtures are loaded and the manager is idle, then forces a
        // reload. After one frame it waits on the same condition again, so NextMatch is read once
        // the manager is idle again.
        yield return new WaitWhile(() => !MatchDataManager.Instance.FixturesLoaded || MatchDataManager.Instance.IsBusy);

        if (MatchDataManager.Instance.FixturesLoaded)
        {
            MatchDataManager.Instance.ReloadFixtures();
            yield return null;
        }
        
        yield return new WaitWhile(() => !MatchDataManager.Instance.FixturesLoaded || MatchDataManager.Instance.IsBusy);

        MatchData nextMatch = MatchDataManager.Instance.NextMatch;
        // An empty ID or the tutorial match ID skips the network call and shows the not-exist
        // preview in the else branch.
        if (nextMatch.ID != Guid.Empty && nextMatch.ID != tutorialMatchID)
        {
            // Falls back to Guid.Empty when the club has no competitive entry for the match's
            // league type.
            Guid leagueID = UserManager.Instance.ClubData.Competitives.ContainsKey(nextMatch.LeagueType) ? UserManager.Instance.ClubData.Competitives[nextMatch.LeagueType] : Guid.Empty;
            NetworkController.Instance.GetHomeData(nextMatch.ID, leagueID, TutorialManager.Instance.ShowTutorialMatch, (success, data) =>
            {
                Debug.Log(data);
                // A failed request or empty data leaves homePageData null. The preview then shows
                // the not-exist content and the season position is cleared.
                HomePageData homePageData = success && data != null ? NetworkResponseHelper.GetData<HomePageData>(NetworkKeys.homePageMatchPreviewData, data) : null;
                if (homePageData == null)
                {
                    matchPreviewContent.SetMatchPreviewMode(false);
                    matchPreviewContent.SetMatchNotExistContent(ClubEmblemHelper.GetCurrentEmblem());
                    seasonContent.SetNonePosition();
                    return;
                }

                PopulateMatchPreviewUI(homePageData);

                TutorialManager.Instance.BroadcastFSMEvent("home_ready");

                var matchDataManager = MatchDataManager.Instance;
                // The server's match time is compared in UTC. If the next match has moved, the
                // fixtures are reloaded so the cached schedule matches.
                bool nextMatchMigrated = matchDataManager.TryVerifyNextMatchSchedule(homePageData.Time.ToUniversalTime());
                if (nextMatchMigrated)
                    matchDataManager.ReloadFixtures();

                ClubInfoData homeClubData = homePageData.HomeClub.GetClubInfoData();
                ClubInfoData awayClubData = homePageData.AwayClub.GetClubInfoData();
                // Both clubs' cached fixture entries are refreshed with the name, ID and emblem
                // just received.
                matchDataManager.RefreshClubInfoDataInCachedFixture(homeClubData);
                matchDataManager.RefreshClubInfoDataInCachedFixture(awayClubData);
            });

            
        }
        else
        {
            matchPreviewContent.SetMatchPreviewMode(false);
            matchPreviewContent.SetMatchNotExistContent(ClubEmblemHelper.GetCurrentEmblem());
            seasonContent.SetNonePosition();
        }

        // The report request is issued without waiting for the preview callback above.
        MatchData lastMatch = MatchDataManager.Instance.LastMatchPlayed;
        if (lastMatch.ID != Guid.Empty)
        {
            MatchDataManager.Instance.GetMatchReport(lastMatch.ID,
                (success, matchReport, matchReward) =>
                {
                    // The report is used only when the request succeeded and IsDataValid passes;
                    // otherwise the report section is hidden.
                    if (success && matchReport != null && matchReport.IsDataValid())
                    {
                        PopulateMatchRecordUI(matchReport, matchReward, lastMatch);
                    }
                    else
                    {
                        matchReportContent.SetMatchReportMode(false);
                        Debug.LogWarning("Home: fail to GetMatchReport() from backend. (THIS IS CRITICAL WARNING)");
                    }
                });
        }
        else
        {
            matchReportContent.SetMatchReportMode(false);
        }
    }

    void Update()
    {
        // While the current live match is live, this runs every frame. It removes a tournament
        // reward popup, shows the loader and opens the live page with the main menu hidden.
        if (MatchDataManager.Instance.CurrentLiveMatchData != null &&
            MatchDataManager.Instance.CurrentLiveMatchData.matchData.IsLive)
        {
            if (UIManager.inst.IsPopupActive("TournamentRewardPopup")) // intercept TournamentRewardPopup
            {
                UIManager.inst.DespawnPopup("TournamentRewardPopup");
            }
            LoaderPopup.Show();
            TopMenu.Instance.Menu.OpenPage("live");
            TopMenu.Instance.Menu.HideMainMenu();
        }
        
        // Runs once, on the first frame after ClubFameBadgeManager exists.
        if (!alreadyRefreshClubTierAfterStart && ClubFameBadgeManager.Instance != null)
        {
            ClubFameBadgeManager.Instance.RefreshAllDisplayedClubTier();
            alreadyRefreshClubTierAfterStart = true;
        }
        
        UpdatePageToOpenWhenNotBusy();

        if (Input.GetKeyDown("h"))
        {
            Application.OpenURL("mailto:tester@studio.example?subject=Test Mail&body=This is a test.");
        }
    }

    /// <summary>
    /// Worked example: SetPageToOpenWhenNotBusy("squad", "X") waits until external popups are safe,
    /// opens squad, then sets TablePage's redirect option text to "X". Any other page with extra
    /// info still opens but only logs a warning. Both fields are cleared afterwards, so the request
    /// runs once.
    /// </summary>
    void UpdatePageToOpenWhenNotBusy()
    {
        if (string.IsNullOrEmpty(pageToOpenName)) return;
        
        if (!UIManager.inst.IsSafeToSpawnExternalPopup()) return;
        
        TopMenu.Instance.Menu.OpenPage(pageToOpenName);
        if (!string.IsNullOrEmpty(pageToOpenExtraInfo))
        {
            switch (pageToOpenName)
            {
                case "squad":
                    TablePage.Instance.RedirectToDropdownOptionText = pageToOpenExtraInfo;
                    break;
            
                default:
                    Debug.LogWarning("Home: currently, not support pageToOpenExtraInfo except pageToOpenName is Page.Squad");
                    break;
            }
        }

        pageToOpenName = null;
        pageToOpenExtraInfo = null;
    }

    void PopulateMatchPreviewUI(HomePageData homePageData)
    {
        matchPreviewContent.SetMatchPreviewMode(true);
        matchPreviewContent.matchData = MatchDataManager.Instance.NextMatch;
        matchPreviewContent.SetMatchData(homePageData.MatchType, homePageData.Time);

        CricketHomePageMatchPreviewClubData localClubData = homePageData.HomeClub;
        CricketHomePageMatchPreviewClubData enemyClubData = homePageData.AwayClub;
        
        // The last argument marks the home club as clearly stronger. For example, home 75 and away
        // 50 gives 75 >= 70, so home is true, while away 50 >= 95 is false. At 60 against 50
        // neither club is marked.
        matchPreviewContent.SetHomeTeamData(localClubData.ClubName, localClubData.ClubID, enemyClubData.ClubID,
            localClubData.EmblemData, localClubData.ClubCA,
            Mathf.RoundToInt(localClubData.ClubPercentCA), localClubData.MatchHistories,
            (localClubData.ClubPercentCA >= enemyClubData.ClubPercentCA + 20f));

        matchPreviewContent.SetAwayTeamData(enemyClubData.ClubName, localClubData.ClubID, enemyClubData.ClubID,
            enemyClubData.EmblemData, enemyClubData.ClubCA,
            Mathf.RoundToInt(enemyClubData.ClubPercentCA),
            enemyClubData.MatchHistories,
            (enemyClubData.ClubPercentCA >= localClubData.ClubPercentCA + 20f));

        matchPreviewContent.UpdatePreparationLevel();
        
        matchPreviewContent.SetHomeFameBadge(homePageData.HomeClub.ClubFame, homePageData.HomeClub.WorldRanking);
        matchPreviewContent.SetAwayFameBadge(homePageData.AwayClub.ClubFame, homePageData.AwayClub.WorldRanking);

        seasonContent.SetPosition(homePageData.CurrentPosition);
        seasonContent.SetSeasonDay(MatchDataManager.Instance.NextMatch.SeasonDay);
    }

    void PopulateMatchRecordUI(MatchReportData matchReportData, MatchReward matchReward, MatchData matchData)
    {
        matchReportContent.SetMatchReportMode(true);
        matchReportContent.matchData = MatchDataManager.Instance.LastMatchPlayed;

        // Each comment's key is localized, and its positive flag goes into a parallel list at the
        // same index, which is how SetAllComment colours it.
        List<OverviewReportContent.Comment> mergedComments = OverviewReportContent.GetComments(matchReportData, matchData);
        List<string> commentsString = new List<string>();
        List<bool> commentColorsBool = new List<bool>();
        foreach (var comment in mergedComments)
        {
            commentsString.Add(LocalizationManager.Instance.GetText(comment.comment));
            commentColorsBool.Add(comment.positive);
        }
        
        matchReportContent.SetAllComment(commentsString, commentColorsBool);
        
        // home & away team data
        TeamData homeTeamData = matchReportData.homeTeam;
        TeamData awayTeamData = matchReportData.awayTeam;

        // match result string
        string localClubResult = matchReportData.WonByText;

        matchReportContent.SetMatchResultData(matchReportContent.matchData.LeagueType,
            localClubResult,
            homeTeamData.Club.Name, homeTeamData.Club.Emblems[homeTeamData.Club.ActiveEmblemID],
            matchReportData.homeStats.Runs,
            awayTeamData.Club.Name, awayTeamData.Club.Emblems[awayTeamData.Club.ActiveEmblemID],
            matchReportData.awayStats.Runs, 
            matchReportData.homeBatFirst);
        matchReportContent.SetClubCompareButton(homeTeamData.Club.ID, awayTeamData.Club.ID);
        matchReportContent.SetMatchRewards(matchReward);
    }

    public void SetNoMatch()
    {
        matchPreviewContent.SetMatchPreviewMode(false);
        matchPreviewContent.SetMatchNotExistContent(ClubEmblemHelper.GetCurrentEmblem());
        seasonContent.SetNonePosition();
        matchReportContent.SetMatchReportMode(false);
    }

    public void ResetHome()
    {
        GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
    }

    public static void CheckCompensateAndThenDailyReward()
    {
        // The flag is set before the asynchronous call, so refreshes made while it is running do
        // not start it twice. The flow waits until the tutorial is completed.
        if (compensateAndDailyRewardLogin || !TutorialManager.Instance.IsTutorialCompleted)
            return;

        compensateAndDailyRewardLogin = true;
        CompensationManager.Instance.StartCompensationProcess(success =>
        {
            isCompensateProcessDone = true;
            
            DailyRewardData dailyData = DataManager.Instance.DailyRewardData;
            // The daily reward is claimed only when it is unclaimed and the config has entries.
            // Otherwise the daily step is marked done at once and the Facebook login popup is
            // shown instead.
            if (!dailyData.ClamedReward && dailyData.RewardConfig.Count > 0)
            {
                ClaimDailyReward(dailyData);
            }
            else
            {
                isDailyRewardProcessDone = true;
                FacebookHelper.ShowFacebookLoginPopup();
            }
        });
    }

    static void ClaimDailyReward(DailyRewardData data)
    {
        // rewardIndex selects the entry in RewardConfig, so it must be within that list's range.
        DailyRewardsHelper.ClaimDailyRewardWithoutAutoAdd(data.rewardIndex, data.RewardConfig[data.rewardIndex],
            (claimedSuccess, claimedResultJObject) =>
            {
                if (!claimedSuccess)
                {
                    Debug.LogWarning("Home: fail to claim dailyReward, operation aborted.");
                    isDailyRewardProcessDone = true;
                    return;
                }

                // This method is static and has no MonoBehaviour of its own, so the popup wait
                // runs as a coroutine on TopMenu.
                TopMenu.Instance.StartCoroutine(WaitToShowDailyRewardPopup(data, claimedResultJObject));
            });
    }

    static IEnumerator WaitToShowDailyRewardPopup(DailyRewardData data, JObject claimedResultJObject)
    {
        // The claim has already succeeded at this point; only the popup waits until the UI reports
        // it is safe to spawn it.
        yield return new WaitUntil(() => UIManager.inst.IsSafeToSpawnDailyRewardPopup());
        
        DailyRewardPopup dailyPopup =
            (DailyRewardPopup) UIManager.inst.SpawnPopup("DailyRewardPopup");
        dailyPopup.ShowDailyReward(data, claimedResultJObject);
    }

    bool ShouldShowTournamentReward()
    {
        ClubData clubData = UserManager.Instance.ClubData;
        // A reward is pending when it has not been shown yet and any of place, cash or token is
        // above zero.
        return !clubData.ShowTournamentRewardDone && (clubData.TournamentReward.Place > 0 ||
                                                      clubData.TournamentReward.CashPrice > 0 ||
                                                      clubData.TournamentReward.TokenPrice > 0);
    }

    IEnumerator ShowTournamentReward()
    {
        while (!UIManager.inst.IsSafeToSpawnExternalPopup())
        {
            yield return new WaitUntil(() => UIManager.inst.IsSafeToSpawnExternalPopup());
        }

        // we need to remember the data here because we set the ShowTournamentRewardDone = true
        // before, when the server is not update to date, we will not able to show the popup
        DataManager.TournamentRewardData tournamentReward = UserManager.Instance.ClubData.TournamentReward;

        TournamentRewardPopup tournamentRewardPopup =
            (TournamentRewardPopup) UIManager.inst.SpawnPopup("TournamentRewardPopup");
        tournamentRewardPopup.SetContent(tournamentReward.Place, tournamentReward.CashPrice, tournamentReward.TokenPrice);

        ClubData clubData = UserManager.Instance.ClubData;
        // The local flag is set before the server call and is not reverted when the call fails, so
        // the popup is not shown again this session either way.
        clubData.ShowTournamentRewardDone = true;

        // tell the server that user has seen the tournament result
        NetworkController.Instance.ShowTournamentRewardDone((success, data) =>
        {
            Debug.Log(data);
            
            // we can calculate notification only after the server has been updated about the the tournament reward
            LocalNotificationManager.Instance.ScheduleStandardNotifications();
        });

        // The field is cleared right after the popup is spawned, without waiting for the server
        // reply, so a later refresh can start a new check.
        showTournamentRewardCoroutine = null;
    }

    void RefreshDisplayFacebookButtons()
    {
        var isLoggedIn = FacebookHelper.Instance.IsLoggedIn;
        // The login button is shown only while not logged in. This runs on enable and after each
        // AddFacebookToAccount attempt.
        facebookLoginButton.gameObject.SetActive(!isLoggedIn);
        
        print("FacebookHelper.Instance.IsLoggedIn " + FacebookHelper.Instance.IsLoggedIn);
    }

    public void LoginToFacebook()
    {
        AuthenticationManager.Instance.AddFacebookToAccount((bool success) =>
        {
            Debug.Log("add facebook id result: " + success);
            if (success)
            {
                UIManager.inst.SpawnPopup("ConnectFacebookCompletePopup");
            }
            RefreshDisplayFacebookButtons();
        });
    }


    public void SetScrollRectEnable(bool isEnable)
    {
        scrollRect.enabled = isEnable;
    }
}
