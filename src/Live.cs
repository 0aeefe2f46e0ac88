/*
 * Replays a prepared cricket match ball by ball on a live page canvas and paces it to the real
 * time left in the match. SetCurrentLiveMatchData stores the match, report and reward. Enabling
 * the canvas starts PlayNewLiveMatchDataRoutine, which waits until both the child components and
 * the match data exist. It then walks every over and ball, updating stats, score, batters,
 * highlights, sounds and colored commentary. At the end it credits the reward, opens a report
 * popup and asks MatchDataManager to complete the match. Disabling the canvas despawns popups,
 * restores music, the top menu and the screen sleep setting, stops the routine and clears all
 * per-match fields, and the static Instance backs IsShowingLiveMatch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Page canvas for the live match view; Awake publishes the most recently awakened instance as the
/// static Instance.
/// </summary>
public class Live : BaseContentCanvas
{
    /// <summary>
    /// Child sections are located in Start with GetComponentInChildren(true), so inactive children
    /// are found too. They stay null until Start runs, which is why the playback routines wait for
    /// LiveMatch before using them.
    /// </summary>
    private LiveDetailContent LiveDetail;
    private LiveMatchContent LiveMatch;
    private LiveHilightsContent LiveHilight;
    private LiveStatisticsContent LiveStats;
    private FanContent Fans;
    private MatchHighlightsContent matchHighlights;
    private MatchStadium stadium;

    /// <summary>
    /// Sound started with StartIntervalPlay when playback begins; it is stopped when playback
    /// finishes or when the page is disabled.
    /// </summary>
    private const string intervalSoundName = "training_batting";

    // match data for reading
    private MatchData matchData;

    [SerializeField] private float liveMessageDelay = 0.5f;
    /// <summary>
    /// Number of commented actions between trumpet sounds. With 15, the trumpet plays on the 15th,
    /// 30th, 45th commented action and so on, because the countdown restarts from this value after
    /// each play.
    /// </summary>
    [SerializeField] private int trumpetFrequency = 15;

    /// <summary>
    /// True only from the moment a playback routine has its data and starts the match until it
    /// finishes or the page is disabled. It guards the sleep-timeout restore and the live button
    /// reset, so those run only when playback changed them.
    /// </summary>
    private bool isLiveModeEnabled = false;

    /// <summary>
    /// Assigned in Awake and cleared in OnDestroy, so callers must handle null while no Live canvas
    /// exists.
    /// </summary>
    public static Live Instance { get; private set; }

    /// <summary>
    /// Check if Live Canvas is showing right now
    /// </summary>
    /// <returns></returns>
    public static bool IsShowingLiveMatch()
    {
        // With no instance alive, no live match can be showing.
        if (Instance == null)
            return false;
        return Instance.isLiveModeEnabled;
    }


    /// <summary>
    /// Inputs for the current playback, set by SetCurrentLiveMatchData and cleared in
    /// OnPageDisable. The routines poll currentLiveMatchData until it is non-null before starting.
    /// </summary>
    private LiveMatchData currentLiveMatchData = null;
    private MatchReportData currentMatchReportData = null;
    private MatchReward currentMatchReward = null;

    public LiveMatchData CurrentLiveMatchData
    {
        get => currentLiveMatchData;
    }

    public MatchReportData CurrentMatchReportData
    {
        get => currentMatchReportData;
    }

    public MatchReward CurrentMatchReward
    {
        get => currentMatchReward;
    }

    /// <summary>
    /// Page opened by the end-of-match popup's close callback; null or empty means no callback is
    /// registered.
    /// </summary>
    private string pageNameToOpenAfterLiveEnded = null;

    /// <summary>
    /// Remembers the first ball carrying a TEAM_BATS_FIRST action. PlayLiveMatchDataRoutine re-adds
    /// that ball to the highlights once skipped balls are caught up.
    /// </summary>
    private bool isTeamBatFirstEventRecorded = false;
    private LiveBallData liveBallTeamBatFirstEvent;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    /// <summary>
    /// On the first activation OnEnable runs before Start, so the playback routine may already be
    /// waiting when these lookups finish. Init is the base canvas setup.
    /// </summary>
    private void Start()
    {
        LiveDetail = GetComponentInChildren<LiveDetailContent>(true);
        LiveMatch = GetComponentInChildren<LiveMatchContent>(true);
        LiveHilight = GetComponentInChildren<LiveHilightsContent>(true);
        LiveStats = GetComponentInChildren<LiveStatisticsContent>(true);
        Fans = GetComponentInChildren<FanContent>(true);
        matchHighlights = GetComponentInChildren<MatchHighlightsContent>(true);
        stadium = GetComponentInChildren<MatchStadium>(true);
        LiveMatch.ShowIcon(false, false);
        Init();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        OnPageEnable();
    }

    /// <summary>
    /// Switches the top menu and music into live mode and starts playback. LiveMatch is
    /// null-checked here because on first activation Start has not assigned it yet.
    /// </summary>
    private void OnPageEnable()
    {
        TopMenu.Instance.SetSubtitleMode(false);
        TopMenu.Instance.SetEnableLiveMode(true);
        // The routine returns at once and keeps waiting in later frames until the match data and
        // LiveMatch are available.
        StartCoroutine(PlayNewLiveMatchDataRoutine());
        SoundManager.Instance.Stop("bgm");
        SoundManager.Instance.Play("bgm_live");
        TopMenu.Instance.SetSubtitleLive(true);
        TopMenu.Instance.SetInfoButton(true);
        if (LiveMatch != null)
        {
            LiveMatch.ShowIcon(false, false);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        OnPageDisable();
    }

    /// <summary>
    /// Undoes everything OnPageEnable and the playback routine set up, so the page can be enabled
    /// again for a fresh match.
    /// </summary>
    private void OnPageDisable()
    {
        UIManager uiManager = UIManager.inst;

        // despawn end match popup
        if (uiManager.IsPopupActive(nameof(MatchEndedPopup)))
        {
            BasePopup popup = uiManager.GetPopup(nameof(MatchEndedPopup));
            MatchEndedPopup matchEndedPopup = popup.GetComponent<MatchEndedPopup>();
            // The callback was set at match end to open pageNameToOpenAfterLiveEnded. It is
            // removed here because that page name is cleared further down.
            matchEndedPopup.SetOnClosedCallback(null);

            uiManager.DespawnPopup(nameof(MatchEndedPopup));
        }

        // despawn any club compare popup
        if (uiManager.IsPopupActive(nameof(ClubComparePopup)))
        {
            uiManager.DespawnPopup(nameof(ClubComparePopup));
        }

        // despawn any formation popup
        if(uiManager.IsPopupActive(nameof(FormationPopup)))
        {
            uiManager.DespawnPopup(nameof(FormationPopup));
        }

        // disable and reset stuff
        TopMenu topMenu = TopMenu.Instance;
        if (topMenu != null)
        {
            topMenu.SetEnableLiveMode(false);
            topMenu.SetSubtitleLive(false);

            // The live button is only turned off if playback had actually started.
            if (isLiveModeEnabled)
            {
                topMenu.Menu.EnableLiveButton(false);
            }
        }

        SoundManager soundManager = SoundManager.Instance;
        if (soundManager != null)
        {
            soundManager.Stop("bgm_live");
            soundManager.Play("bgm");

            if (soundManager.IsIntervalPlay(intervalSoundName))
            {
                soundManager.StopIntervalPlay(intervalSoundName);
            }
        }
        
        // These calls dereference the child components without checks, so they rely on Start
        // having run before the first disable.
        LiveMatch.ResetData();
        LiveHilight.ClearHilights();
        LiveHilight.ResetToggle();
        LiveDetail.ResetTab();
        // The sleep timeout is only restored if playback had set it to NeverSleep.
        if (isLiveModeEnabled)
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        isLiveModeEnabled = false;
        // Stopping mid-match skips the end of the routine, so no reward is applied and
        // CompleteLiveMatch is not called for that playback.
        StopAllCoroutines();

        currentLiveMatchData = null;
        currentMatchReportData = null;
        currentMatchReward = null;
        pageNameToOpenAfterLiveEnded = null;
        isTeamBatFirstEventRecorded = false;
        liveBallTeamBatFirstEvent = default;
    }

    /// <summary>
    /// Tears the page down and starts it again in place. OnPageEnable is called directly, so
    /// base.OnEnable does not run a second time. The new routine waits, because
    /// currentLiveMatchData is now null.
    /// </summary>
    public void ForceEndShowLiveMatch()
    {
        OnPageDisable();
        OnPageEnable();
    }

    /// <summary>
    /// Replacing a match on an active canvas restarts playback first. The fields assigned below are
    /// then picked up by the freshly started routine on its next frame. On an inactive canvas the
    /// data is only stored, and playback begins on the next enable.
    /// </summary>
    public void SetCurrentLiveMatchData(LiveMatchData liveMatchData, MatchReportData matchReportData, MatchReward matchReward = null, string pageName = null)
    {
        if (currentLiveMatchData != null && gameObject.activeInHierarchy)
        {
            // force end current match first
            ForceEndShowLiveMatch();
        }

        currentLiveMatchData = liveMatchData;
        currentMatchReportData = matchReportData;
        currentMatchReward = matchReward;
        pageNameToOpenAfterLiveEnded = pageName;
    }

    /// <summary>
    /// Inning 1 marks the team that bats first as batting, and inning 2 marks the other team. Any
    /// other inning logs an error and shows the away team as batting. For example, with
    /// HomeBatFirst false and inning 2, the home header gets the batting icon.
    /// </summary>
    public void SetTeamHeaderAndBattingIcon(int inning)
    {
        LiveMatchData currMatch = currentLiveMatchData;
        if (currMatch == null)
        {
            Debug.LogWarning("Live: currentMatch cannot be null while calling SetTeamHeaderAndBattingIcon().");
            return;
        }

        ClubData homeTeam = currMatch.HomeTeam.Club;
        ClubData awayTeam = currMatch.AwayTeam.Club;

        bool homeTeamBat;
        if (inning == 1)
        {
            homeTeamBat = currMatch.HomeBatFirst;
        }
        else if (inning == 2)
        {
            homeTeamBat = !currMatch.HomeBatFirst;
        }
        else
        {
            homeTeamBat = false;
            Debug.LogError("Live: unsupported inning: " + inning + " while calling SetTeamHeaderAndBattingIcon();");
        }

        // Emblems is indexed by ActiveEmblemID, so that ID must be a valid index or key for the
        // club's emblem collection.
        LiveHilight.SetHomeTeamHeader(homeTeam.Name, homeTeam.Emblems[homeTeam.ActiveEmblemID], homeTeamBat);
        LiveHilight.SetAwayTeamHeader(awayTeam.Name, awayTeam.Emblems[awayTeam.ActiveEmblemID], !homeTeamBat);
    }

    /// <summary>
    /// Colors commentary from the user's point of view. With the user batting, an out is red and a
    /// 4 or 6 is green; with the user bowling, it is the reverse. Injuries are red when the injured
    /// club is the user's club, whoever is batting. Every other event is white.
    /// </summary>
    private Color GetColorForCommentary(LiveMatchContent matchContent, LiveActionData liveAction, bool isUserTeamBat)
    {
        if (MatchDataManager.IsMatchOutReasonEvent(liveAction.EventID))
        {
            // get out reason event like out, stumped, caught or bowled
            return isUserTeamBat ? matchContent.GetRedColor() : matchContent.GetGreenColor();
        }
        else if (MatchDataManager.IsMatchScore4Or6Event(liveAction.EventID))
        {
            // score 4 or score 6
            return isUserTeamBat ? matchContent.GetGreenColor() : matchContent.GetRedColor();
        }
        else if (MatchDataManager.IsMatchInjuryReasonEvent(liveAction.EventID))
        {
            System.Guid clubId = liveAction.GetIDParam("{club}");
            if (clubId == Singleton<UserManager>.Instance.ClubData.ID)
            {
                return matchContent.GetRedColor();
            }
            else
            {
                return matchContent.GetGreenColor();
            }
        }
        return matchContent.GetWhiteColor();
    }

    /// <summary>
    /// Returns the inning in which the user's club bats. With HomeBatFirst true and the user as the
    /// home club it returns 1, and as the away club it returns 2. A club that is neither side also
    /// gets 2.
    /// </summary>
    private int GetUserBatInning(LiveMatchData liveMatchData)
    {
        if (liveMatchData.HomeBatFirst)
        {
            return Singleton<UserManager>.Instance.ClubData.ID == liveMatchData.HomeTeam.Club.ID ? 1 : 2;
        }
        else
        {
            return Singleton<UserManager>.Instance.ClubData.ID == liveMatchData.AwayTeam.Club.ID ? 1 : 2;
        }
    }

    /// <summary>
    /// Main playback: sets up the headers, works out how much of the match has already elapsed,
    /// runs through those balls instantly, and then spreads the remaining balls evenly over the
    /// remaining real time.
    /// </summary>
    private IEnumerator PlayNewLiveMatchDataRoutine()
    {
        if (!LoaderPopup.IsShowing())
        {
            LoaderPopup.Show();
        }

        // wait for a frame to make sure all popups have opened
        yield return null;
        // Called after the one-frame wait so that it runs once popups are open.
        LiveDetail.SetSwitchContent();

        // match data valid for play routine
        while (LiveMatch == null || currentLiveMatchData == null)
        {
            yield return null;
        }

        if (LoaderPopup.IsShowing())
        {
            LoaderPopup.Hide();
        }


        // Started only after data arrives. Interval play is also stopped at the end of this
        // routine and in OnPageDisable.
        SoundManager.Instance.StartIntervalPlay(intervalSoundName, 3f, 7f);

        // A local reference is used for the whole replay. Clearing the field happens only in
        // OnPageDisable, which also stops this coroutine.
        LiveMatchData currentMatch = currentLiveMatchData;
        TeamData homeTeam = currentMatch.HomeTeam;
        TeamData awayTeam = currentMatch.AwayTeam;
        matchData = currentMatch.matchData;
        int userBatInning = GetUserBatInning(currentMatch);

        TopMenu.Instance.SetEnableLiveMode(true);
        isLiveModeEnabled = true;
        // Keeps the device awake during playback; the end of the routine, OnPageDisable and
        // OnApplicationPause restore it.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        LiveMatch.SetHomeTeamDescription(homeTeam.Club.Emblems[homeTeam.Club.ActiveEmblemID], homeTeam.Club.Name, currentMatch.HomeBatFirst);
        LiveMatch.SetAwayTeamDescription(awayTeam.Club.Emblems[awayTeam.Club.ActiveEmblemID], awayTeam.Club.Name, !currentMatch.HomeBatFirst);
        LiveMatch.SetClubCompareButton(homeTeam.Club.ID, awayTeam.Club.ID);
        LiveMatch.ClearMessages();
        matchHighlights.ClearAllHighlightsNodes();

        // setup live stat page
        matchHighlights.PopulateLiveHeaderAndTilte(currentMatch);
        // The page always opens on the first innings; the per-over loop switches the batting icon
        // later.
        SetTeamHeaderAndBattingIcon(1);

        string home = homeTeam.Club.Jerseys[homeTeam.Club.ActiveJersey].TeamPrimaryColor;
        string away = awayTeam.Club.Jerseys[awayTeam.Club.ActiveJersey].TeamPrimaryColor;
        string awaySecond = awayTeam.Club.Jerseys[awayTeam.Club.ActiveJersey].TeamSecondaryColer;

        // setup fans and stadium tabs
        LiveDetail.ShowStadiumTab(currentMatch.IsHomeTeam && Singleton<MatchDataManager>.Instance.CurrentLiveMatchData != null);

        // The stadium is only populated when the user's side is the home team.
        if (currentMatch.IsHomeTeam)
        {
            stadium.PopulateData(currentMatch.HomeTeam.Club, currentMatch.FansAttendance, currentMatch.StadiumCapacity);
        }

        DataManager.LiveMatchConfig liveMatchConfig = Singleton<DataManager>.Instance.LiveMatchSettings;
        double remainingDurationInSeconds = currentMatch.matchData.RemainingLiveTime.TotalSeconds;
        // Fraction of the match already elapsed. With a 600 s match duration and 150 s remaining,
        // progress is 1 - 0.25 = 0.75. A remaining time above the duration clamps progress to 0,
        // and a negative remaining time clamps it to 1.
        float liveProgress = 1f - Mathf.Clamp((float)remainingDurationInSeconds / liveMatchConfig.MatchDurationInSeconds, 0f, 1f);

        // A tutorial match always plays from the start, over the tutorial duration.
        if (TutorialManager.Instance.ShowTutorialMatch)
        {
            remainingDurationInSeconds = liveMatchConfig.TutorialMatchDurationInSeconds;
            liveProgress = 0f;
        }


        int ballsToShow = currentMatch.BallsToShow();
        // Continuing the example, 120 balls at 0.75 progress gives 90 balls to skip. That leaves
        // 150 s over 30 balls, which is 5 s per ball.
        int ballSkipped = Mathf.RoundToInt(ballsToShow * liveProgress);
        float secondsPerBall = (float)remainingDurationInSeconds / (ballsToShow - ballSkipped);

        bool powerplayOver = false;
        // The trumpet countdown spans the whole match and is not reset per over.
        int eventsUntilTrumpet = trumpetFrequency;

        foreach (LiveOverData overData in currentMatch.Overs)
        {
            // The tutorial pause is only checked between overs, so a ball in progress finishes
            // first.
            if (TutorialManager.Instance.PauseLiveMatch)
            {
                yield return new WaitWhile(() => TutorialManager.Instance.PauseLiveMatch);
            }
            // Batting side per inning, with the same rule as SetTeamHeaderAndBattingIcon.
            bool homeBat = overData.Timeline.Inning == 1 ? currentMatch.HomeBatFirst : !currentMatch.HomeBatFirst;
            LiveMatch.SetBatIcon(homeBat);
            TopMenu.Instance.SetInningText(overData.Timeline.Inning);

            // The first over of the second innings starts a fresh message feed and shows the
            // target.
            if (overData.Timeline.Inning == 2 && overData.Timeline.Over == 0)
            {
                LiveMatch.ClearMessages();
                LiveMatch.AddLiveMessage(Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Match.second_inning_begun));
                LiveMatch.SetRunToWin(overData.Timeline, currentMatch.Stats.RunsToWin);
            }

            // Every ball is processed in order, skipped ones included. This keeps the stats and UI
            // cumulative and correct by the time real-time pacing starts.
            foreach (LiveBallData ballData in overData.Balls)
            {
                // record 'team bats first'
                if (!isTeamBatFirstEventRecorded && ballData.HasAction(MatchRecordEvent.Event.TEAM_BATS_FIRST))
                {
                    liveBallTeamBatFirstEvent = ballData;
                    isTeamBatFirstEventRecorded = true;
                }
                

                // Fires once per playback, on the first ball of any over numbered above 6,
                // whichever innings that is.
                if (overData.Timeline.Over > 6 && !powerplayOver)
                {
                    powerplayOver = true;
                    LiveMatch.AddLiveMessage(Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Match.powerplay_overs_ended));
                }

                // process ball stat
                currentMatch.Stats.ProcessBallData(ballData, currentMatch.IsHomeTeamBatting(ballData.Timeline.Inning));

                // The target is refreshed again after the first second-innings ball has been added
                // to the stats.
                if (overData.Timeline.Inning == 2 && overData.Timeline.Over == 0 && ballData.Timeline.Ball == 1)
                {
                    LiveMatch.SetRunToWin(overData.Timeline, currentMatch.Stats.RunsToWin);
                }

                LiveMatch.SetScoreText(ballData.Timeline, currentMatch.Stats.Runs, currentMatch.Stats.WicketsTaken);
                if (ballData.Out != LiveBallData.OutReason.None)
                {
                    LiveMatch.playBatterOutAnimation();
                }
                // Updates the bowler and batters from this ball's assignment actions before their
                // scores are redrawn.
                SetBattersAndBowler(ballData);
                LiveMatch.UpdateBowlerScore();
                LiveMatch.UpdateBattersScore();
                matchHighlights.AddHighlight(currentMatch, ballData);

                // A default timeline with only the inning set makes the ticker cover this innings
                // from its start up to the current ball.
                MatchTimeLine tickerStart = new MatchTimeLine();
                tickerStart.Inning = ballData.Timeline.Inning;
                this.LiveDetail.SetScoreBarText(Singleton<MatchDataManager>.Instance.GetScoreTicker(currentMatch, tickerStart, ballData.Timeline));

                // Balls not flagged Show still update stats and UI but add no commentary and take
                // no time.
                if (ballData.Show)
                {
                    // Only non-system actions are commented, so only they share the ball's time
                    // slot.
                    int actionsToComment = 0;
                    foreach (LiveActionData action in ballData.Actions)
                    {
                        if (!MatchRecordEvent.IsSystemEvent(action.EventID))
                        {
                            actionsToComment++;
                        }
                    }

                    // For example, 5 s per ball with 2 commented actions gives 2.5 s before each
                    // next action.
                    float secondsPerAction = secondsPerBall / actionsToComment;

                    int actionCount = 0;
                    foreach (LiveActionData action in ballData.Actions)
                    {
                        actionCount++;
                        
                        // On the last action of a second-innings ball the target is refreshed.
                        // This check sits before the system-event skip, so it also runs when that
                        // last action is a system event.
                        if (ballData.Timeline.Inning == 2 && actionCount == ballData.Actions.Count)
                        {
                            LiveMatch.SetRunToWin(ballData.Timeline, currentMatch.Stats.RunsToWin);
                        }

                        // ignore system level event
                        if (MatchRecordEvent.IsSystemEvent(action.EventID))
                        {
                            continue;
                        }

                        // Wickets and balls leaving the field get a crowd cheer.
                        switch (action.EventID)
                        {
                            case MatchRecordEvent.Event.BATSMAN_OUT_STUMPED:
                            case MatchRecordEvent.Event.BATSMAN_OUT_RUN:
                            case MatchRecordEvent.Event.BATSMAN_OUT_CAUGHT:
                            case MatchRecordEvent.Event.BATSMAN_OUT_BOWL:
                            case MatchRecordEvent.Event.BATSMAN_OUT_LBW:
                            case MatchRecordEvent.Event.BALL_OUT_OF_FIELD:
                                SoundManager.Instance.Play("training_cheer");
                                break;
                        }
                        // Counts every commented action, including those of skipped balls, so the
                        // trumpet can also sound while catching up.
                        eventsUntilTrumpet--;
                        if (eventsUntilTrumpet <= 0)
                        {
                            SoundManager.Instance.Play("trumpet");
                            eventsUntilTrumpet = trumpetFrequency;
                        }

                        // Actions with an empty ID produce no commentary line.
                        if (!string.IsNullOrEmpty(action.ID))
                        {
                            Color commentaryColor = GetColorForCommentary(LiveMatch, action, ballData.Timeline.Inning == userBatInning);
                            LiveMatch.AddLiveMessage(Singleton<MatchDataManager>.Instance.GetCommentary(currentMatch, action), commentaryColor);
                        }

                        // While balls are still being skipped, commentary is added without
                        // waiting, so the feed catches up instantly.
                        if (ballSkipped > 0)
                        {
                            continue;
                        }

                        // Realtime waits keep the pacing independent of Time.timeScale.
                        yield return new WaitForSecondsRealtime(secondsPerAction);
                    }
                }

                // Counts down once per ball, whether shown or not. When it reaches zero, the waits
                // begin.
                if (ballSkipped > 0)
                {
                    ballSkipped--;
                }
            }
        }

        // save money
        ApplyMatchReward(currentMatch.matchReward);

        // A cup match shows a win or lose popup; any other match goes straight to the match
        // report.
        bool isCupMatch = matchData.LeagueType == CompetitiveType.Cup;
        if (!isCupMatch)
        {
            BasePopup popup = UIManager.inst.SpawnPopup(nameof(MatchReportNewPopup));
            TopMenu.Instance.Menu.EnableLiveButton(false);
            MatchReportNewPopup matchReport = popup.GetComponent<MatchReportNewPopup>();
            matchReport.PopulateData(matchData, currentMatchReportData, currentMatchReward, false, true);
        }
        else
        {
            // for now just for this Win-Lose popup for cup match
            if (!UIManager.inst.IsPopupCreated(nameof(MatchReportNewPopup)))
            {
                // Makes sure the report popup exists. The close-callback block below fetches it
                // with GetPopup on both paths.
                UIManager.inst.CreatePopup(nameof(MatchReportNewPopup));
            }
            CupWinLosePopup popup = (CupWinLosePopup)UIManager.inst.SpawnPopup(nameof(CupWinLosePopup));
            // The win check compares the report's winning club with the user's club, so a draw or
            // a null WinningTeam is not handled here.
            bool isWon = currentMatchReportData.WinningTeam.Club.ID == Singleton<UserManager>.Instance.ClubData.ID;
            popup.SetWinLoseAndMatchReportData(isWon, matchData, currentMatchReportData, currentMatchReward, true, true);
        }

        // The page-opening callback is attached to the report popup, so it runs when the user
        // closes that report.
        if (!string.IsNullOrEmpty(pageNameToOpenAfterLiveEnded))
        {
            BasePopup popup = UIManager.inst.GetPopup(nameof(MatchReportNewPopup));
            MatchReportNewPopup matchReportNewPopup = popup.GetComponent<MatchReportNewPopup>();
            matchReportNewPopup.SetOnClosedCallback(() =>
            {
                TopMenu.Instance.Menu.OpenPage(pageNameToOpenAfterLiveEnded);
            });
        }

        // End-of-match cleanup keeps currentLiveMatchData, the report and the reward, because the
        // popups just opened still use them. The sleep timeout and interval sound are reset here,
        // so a later OnPageDisable skips the live-only resets.
        isLiveModeEnabled = false;
        LiveMatch.ResetData();
        isTeamBatFirstEventRecorded = false;
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        SoundManager.Instance.StopIntervalPlay(intervalSoundName);

        // Lets the tutorial state machine react to the match ending.
        TutorialManager.Instance.BroadcastFSMEvent("live_end");

		// Refreshes the menu notifications now that the match is over.
		TopMenu.Instance.Menu.UpdateNotifications(default);

		// call api to complete live match
		if (Singleton<MatchDataManager>.Instance.CurrentLiveMatchData != null)
        {
            // The match is only completed on the manager's side while it still holds a current
            // live match.
            Singleton<MatchDataManager>.Instance.CompleteLiveMatch();
        }
    }

    /// <summary>
    /// Variant of the playback that feeds LiveHilightsContent, LiveStatisticsContent and FanContent
    /// instead of MatchHighlightsContent and the stadium. It ends with a MatchEndedPopup rather
    /// than a match report. The pacing and skipping logic is the same.
    /// </summary>
    private IEnumerator PlayLiveMatchDataRoutine()
    {
        if (!LoaderPopup.IsShowing())
        {
            LoaderPopup.Show();
        }

        // wait for a frame to make sure all popups have opened
        yield return null;
        LiveDetail.SetSwitchContent();

        // match data valid for play routine
        while (LiveMatch == null || currentLiveMatchData == null)
        {
            yield return null;
        }

        if (LoaderPopup.IsShowing())
        {
            LoaderPopup.Hide();
        }


        SoundManager.Instance.StartIntervalPlay(intervalSoundName, 3f, 7f);

        LiveMatchData currentMatch = currentLiveMatchData;
        TeamData homeTeam = currentMatch.HomeTeam;
        TeamData awayTeam = currentMatch.AwayTeam;
        matchData = currentMatch.matchData;

        TopMenu.Instance.SetEnableLiveMode(true);
        isLiveModeEnabled = true;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        LiveMatch.SetHomeTeamDescription(homeTeam.Club.Emblems[homeTeam.Club.ActiveEmblemID], homeTeam.Club.Name, currentMatch.HomeBatFirst);
        LiveMatch.SetAwayTeamDescription(awayTeam.Club.Emblems[awayTeam.Club.ActiveEmblemID], awayTeam.Club.Name, !currentMatch.HomeBatFirst);
        LiveMatch.SetClubCompareButton(homeTeam.Club.ID, awayTeam.Club.ID);
        LiveMatch.ClearMessages();
        // Resets the highlights panel to normal innings before it receives this match.
        LiveHilight.SetSuperOverEnabled(false);
        LiveHilight.SetLiveMatchData(currentMatch);

        SetTeamHeaderAndBattingIcon(1);
        LiveHilight.SetHeaderData(currentMatch.matchData.LeagueType);
        LiveHilight.SetClubCompareButton(homeTeam.Club.ID, awayTeam.Club.ID);

        // setup match stat header data
        this.LiveStats.SetHomeTeamDetail(homeTeam.Club.Emblems[homeTeam.Club.ActiveEmblemID], homeTeam.Club.Name, homeTeam.Squad.CAScore, homeTeam.Squad.CAStar);
        this.LiveStats.SetAwayTeamDetail(awayTeam.Club.Emblems[awayTeam.Club.ActiveEmblemID], awayTeam.Club.Name, awayTeam.Squad.CAScore, awayTeam.Squad.CAStar);
        this.LiveStats.SetClubCompareButton(homeTeam.Club.ID, awayTeam.Club.ID);
        string home = homeTeam.Club.Jerseys[homeTeam.Club.ActiveJersey].TeamPrimaryColor;
        string away = awayTeam.Club.Jerseys[awayTeam.Club.ActiveJersey].TeamPrimaryColor;
        string awaySecond = awayTeam.Club.Jerseys[awayTeam.Club.ActiveJersey].TeamSecondaryColer;
        // If both clubs wear the same primary color, the away side uses its secondary color. For
        // example, red against red becomes red against the away secondary color.
        this.LiveStats.SetPrimaryColor(home, home == away ? awaySecond : away);
        this.LiveStats.SetMatchStart(currentMatch.HomeBatFirst);

        // setup fans and stadium tabs
        LiveDetail.ShowFansTab(currentMatch.IsHomeTeam && Singleton<MatchDataManager>.Instance.CurrentLiveMatchData != null);

        if (currentMatch.IsHomeTeam)
        {
            // Fan attendance is only shown when the user's side is the home team.
            Fans.SetAttendenceFinal(null, currentMatch.FansAttendance, currentMatch.StadiumCapacity);
        }
        

        DataManager.LiveMatchConfig liveMatchConfig = Singleton<DataManager>.Instance.LiveMatchSettings;
        double remainingDurationInSeconds = currentMatch.matchData.RemainingLiveTime.TotalSeconds;
        float liveProgress = 1f - Mathf.Clamp((float)remainingDurationInSeconds / liveMatchConfig.MatchDurationInSeconds, 0f, 1f);

        if (TutorialManager.Instance.ShowTutorialMatch)
        {
            remainingDurationInSeconds = liveMatchConfig.TutorialMatchDurationInSeconds;
            liveProgress = 0f;
        }

        int ballsToShow = currentMatch.BallsToShow();
        int ballSkipped = Mathf.RoundToInt(ballsToShow * liveProgress);
        float secondsPerBall = (float)remainingDurationInSeconds / (ballsToShow - ballSkipped);

        bool powerplayOver = false;
        int eventsUntilTrumpet = trumpetFrequency;

        foreach (LiveOverData overData in currentMatch.Overs)
        {
            if (TutorialManager.Instance.PauseLiveMatch)
            {
                yield return new WaitWhile(() => TutorialManager.Instance.PauseLiveMatch);
            }
            bool homeBat = overData.Timeline.Inning == 1 ? currentMatch.HomeBatFirst : !currentMatch.HomeBatFirst;
            LiveMatch.SetBatIcon(homeBat);
            TopMenu.Instance.SetInningText(overData.Timeline.Inning);
            // The second-innings view is enabled from inning 2 onward.
            LiveHilight.EnableSecondInning(overData.Timeline.Inning > 1);

            if (overData.Timeline.Inning == 2 && overData.Timeline.Over == 0)
            {
                LiveMatch.ClearMessages();
                LiveMatch.AddLiveMessage(Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Match.second_inning_begun));
                LiveMatch.SetRunToWin(overData.Timeline, currentMatch.Stats.RunsToWin);
                // The second-innings highlight tab is selected automatically, but only while the
                // highlights panel is active.
                if (LiveHilight.gameObject.activeSelf)
                {
                    Toggle secondInningToggle = LiveHilight.GetSecondInningToggle();
                    if (!secondInningToggle.isOn)
                        secondInningToggle.isOn = true;
                }
            }

            foreach (LiveBallData ballData in overData.Balls)
            {
                // record 'team bats first'
                if (!isTeamBatFirstEventRecorded && ballData.HasAction(MatchRecordEvent.Event.TEAM_BATS_FIRST))
                {
                    liveBallTeamBatFirstEvent = ballData;
                    isTeamBatFirstEventRecorded = true;
                }

                if (overData.Timeline.Over > 6 && !powerplayOver)
                {
                    powerplayOver = true;
                    LiveMatch.AddLiveMessage(Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Match.powerplay_overs_ended));
                }

                // process ball stat
                currentMatch.Stats.ProcessBallData(ballData, currentMatch.IsHomeTeamBatting(ballData.Timeline.Inning));

                if (overData.Timeline.Inning == 2 && overData.Timeline.Over == 0 && ballData.Timeline.Ball == 1)
                {
                    LiveMatch.SetRunToWin(overData.Timeline, currentMatch.Stats.RunsToWin);
                }

                LiveMatch.SetScoreText(ballData.Timeline, currentMatch.Stats.Runs, currentMatch.Stats.WicketsTaken);
                if (ballData.Out != LiveBallData.OutReason.None)
                {
                    LiveMatch.playBatterOutAnimation();
                }
                SetBattersAndBowler(ballData);
                LiveMatch.UpdateBowlerScore();
                LiveMatch.UpdateBattersScore();
                // Unlike the other routine, highlights go to LiveHilightsContent, and stats are
                // updated after every ball.
                LiveHilight.AddHilight(ballData);

                MatchTimeLine tickerStart = new MatchTimeLine();
                tickerStart.Inning = ballData.Timeline.Inning;
                this.LiveDetail.SetScoreBarText(Singleton<MatchDataManager>.Instance.GetScoreTicker(currentMatch, tickerStart, ballData.Timeline));
                LiveStats.SetMatchTime(ballData.Timeline);
                LiveStats.UpdateData(currentMatch.Stats.HomeStats, currentMatch.Stats.AwayStats);

                if (ballData.Show)
                {
                    int actionsToComment = 0;
                    foreach (LiveActionData action in ballData.Actions)
                    {
                        if (!MatchRecordEvent.IsSystemEvent(action.EventID))
                        {
                            actionsToComment++;
                        }
                    }

                    float secondsPerAction = secondsPerBall / actionsToComment;

                    int actionCount = 0;
                    foreach (LiveActionData action in ballData.Actions)
                    {
                        actionCount++;
                        // ignore system level event
                        if (MatchRecordEvent.IsSystemEvent(action.EventID))
                        {
                            continue;
                        }

                        switch (action.EventID)
                        {
                            case MatchRecordEvent.Event.BATSMAN_OUT_STUMPED:
                            case MatchRecordEvent.Event.BATSMAN_OUT_RUN:
                            case MatchRecordEvent.Event.BATSMAN_OUT_CAUGHT:
                            case MatchRecordEvent.Event.BATSMAN_OUT_BOWL:
                            case MatchRecordEvent.Event.BATSMAN_OUT_LBW:
                            case MatchRecordEvent.Event.BALL_OUT_OF_FIELD:
                                SoundManager.Instance.Play("training_cheer");
                                break;
                        }
                        eventsUntilTrumpet--;
                        if (eventsUntilTrumpet <= 0)
                        {
                            SoundManager.Instance.Play("trumpet");
                            eventsUntilTrumpet = trumpetFrequency;
                        }

                        if (!string.IsNullOrEmpty(action.ID))
                        {
                            // Commentary here is added without the user-relative coloring.
                            LiveMatch.AddLiveMessage(Singleton<MatchDataManager>.Instance.GetCommentary(currentMatch, action));
                        }

                        // This check sits after the system-event skip, so it only runs when the
                        // ball's last action is a commented one.
                        if (ballData.Timeline.Inning == 2 && actionCount == ballData.Actions.Count)
                        {
                            LiveMatch.SetRunToWin(ballData.Timeline, currentMatch.Stats.RunsToWin);
                        }

                        if (ballSkipped > 0)
                        {
                            continue;
                        }

                        yield return new WaitForSecondsRealtime(secondsPerAction);
                    }
                }

                if (ballSkipped > 0)
                {
                    ballSkipped--;
                    // When the last skipped ball has been handled, the recorded team-bats-first
                    // ball is added to the highlights again, at the point live pacing starts.
                    if (ballSkipped == 0 && isTeamBatFirstEventRecorded)
                    {
                        LiveHilight.AddHilight(liveBallTeamBatFirstEvent);
                    }
                }
            }
        }

        // save money
        ApplyMatchReward(currentMatch.matchReward);
        // show match ended result
        LiveStats.SetMatchEnded();
        // Pushes the final totals after marking the statistics as ended.
        LiveStats.UpdateData(currentMatch.Stats.HomeStats, currentMatch.Stats.AwayStats);
        BasePopup popup = UIManager.inst.SpawnPopup(nameof(MatchEndedPopup));
        TopMenu.Instance.Menu.EnableLiveButton(false);
        if (!string.IsNullOrEmpty(pageNameToOpenAfterLiveEnded))
        {
            MatchEndedPopup matchEndedPopup = popup.GetComponent<MatchEndedPopup>();
            // OnPageDisable clears this callback before despawning the popup.
            matchEndedPopup.SetOnClosedCallback(() =>
            {
                TopMenu.Instance.Menu.OpenPage(pageNameToOpenAfterLiveEnded);
            });
        }
        isLiveModeEnabled = false;
        LiveMatch.ResetData();
        isTeamBatFirstEventRecorded = false;
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        SoundManager.Instance.StopIntervalPlay(intervalSoundName);

        TutorialManager.Instance.BroadcastFSMEvent("live_end");

        // call api to complete live match
        if (Singleton<MatchDataManager>.Instance.CurrentLiveMatchData != null)
        {
            Singleton<MatchDataManager>.Instance.CompleteLiveMatch();
        }
    }

    /// <summary>
    /// Scans the ball's actions, and the last assignment of each kind wins. It then updates
    /// LiveMatch only for players who changed, so unchanged players are not reset.
    /// </summary>
    private void SetBattersAndBowler(LiveBallData ballData)
    {
        PlayerData batter1 = null;
        PlayerData batter2 = null;
        PlayerData bowler = null;

        foreach (LiveActionData action in ballData.Actions)
        {
            switch (action.EventID)
            {
                case MatchRecordEvent.Event.ASSIGN_BOWLER:
                    // The actor ID comes from the action's {actor} parameter and is resolved
                    // against the current match's squads.
                    bowler = Singleton<MatchDataManager>.Instance.GetPlayerFromID(action.GetIDParam("{actor}"), currentLiveMatchData);
                    break;
                case MatchRecordEvent.Event.ASSIGN_BATSMAN_A:
                    batter1 = Singleton<MatchDataManager>.Instance.GetPlayerFromID(action.GetIDParam("{actor}"), currentLiveMatchData);
                    break;
                case MatchRecordEvent.Event.ASSIGN_BATSMAN_B:
                    batter2 = Singleton<MatchDataManager>.Instance.GetPlayerFromID(action.GetIDParam("{actor}"), currentLiveMatchData);
                    break;
                default:
                    continue;
            }
        }

        if (bowler != null)
        {
            LiveMatch.SetBowler(bowler);
        }

        if (batter1 != null && batter2 != null)
        {
            // When the two current batters have only traded ends, the swap animation handles the
            // exchange. The method returns before setting either batter, but only after the bowler
            // has been updated.
            if (LiveMatch.IsBatter1(batter2) && LiveMatch.IsBatter2(batter1))
            {
                // do nothing here as in the swap animation we would perform the switching of the playerdata
                LiveMatch.playSwitchBatterAnimation();
                return;
            }
        }

        if (batter1 != null && !LiveMatch.IsBatter1(batter1))
        {
            LiveMatch.SetBatter1(batter1);
        }

        if (batter2 != null && !LiveMatch.IsBatter2(batter2))
        {
            LiveMatch.SetBatter2(batter2);
        }
    }

    /// <summary>
    /// Runs every frame, so any pagination another component shows is hidden again while this page
    /// is active.
    /// </summary>
    private void Update()
    {
        // empty pagination to hide it from the live page
        PaginationPanel.inst.SetPaginationPageAmount(0);
    }

    /// <summary>
    /// A null reward is treated as all zeros, so the top menu still refreshes. All three token
    /// amounts go into goldCoin, and both HealthPack and RestPack add to healthPacks. For example,
    /// tokens of 1, 2 and 3 add 6 gold coins.
    /// </summary>
    private void ApplyMatchReward(MatchReward matchReward)
    {
        if (matchReward == null)
        {
            matchReward = new MatchReward()
            {
                Money = 0,
                HealthPack = 0,
                MoralePack = 0,
                RestPack = 0,
                TokenForHomeTeam = 0,
                TokenForPlayedMatch = 0,
                TokenForWinMatch = 0
            };
        }

        Singleton<UserManager>.Instance.UserData.goldCoin += matchReward.TokenForHomeTeam;
        Singleton<UserManager>.Instance.UserData.goldCoin += matchReward.TokenForPlayedMatch;
        Singleton<UserManager>.Instance.UserData.goldCoin += matchReward.TokenForWinMatch;

        Singleton<UserManager>.Instance.UserData.healthPacks += matchReward.HealthPack;
        Singleton<UserManager>.Instance.UserData.healthPacks += matchReward.RestPack;

        Singleton<UserManager>.Instance.UserData.moralePacks += matchReward.MoralePack;

        Singleton<UserManager>.Instance.UserData.money += matchReward.Money;

        // The reward is only added to the local user data, and the item counters are redrawn.
        TopMenu.Instance.UpdateItemsAmount();
    }

    /// <summary>
    /// On resume, a match that is no longer live sends the user back to the home page. While
    /// playback is running, the sleep setting follows pause and resume.
    /// </summary>
    private void OnApplicationPause(bool isPaused)
    {
        if (!isPaused && !matchData.IsLive)
        {
            // need to go back home page
            TopMenu.Instance.Menu.OpenPage("home");
            TopMenu.Instance.Menu.HideMainMenu();
        }

        if (isLiveModeEnabled)
        {
            if (isPaused)
            {
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
            }
            else
            {
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
            }
        }
    }
}
