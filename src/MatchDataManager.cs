/*
 * Tracks the user's match schedule and turns server match records into live commentary data for
 * the Live screen. Update counts CheckForLiveMatchDelay down and, when it reaches zero, calls
 * CheckFixtures. CheckFixtures fetches the fixture through FixtureHandler, picks the next and last
 * played match, works out the season day, and finds any live match. For a live match,
 * LoadLiveMatchData downloads its record and ProcessMatchRecord fills a LiveMatchData, grouped by
 * over and ball. The isBusy flag is shared by all of these and is cleared by LoadingComplete.
 * Update skips polling while it is set, and the coroutines wait for it to clear.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Collections;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;

public class MatchDataManager : Singleton<MatchDataManager>
{
    /// <summary>
    /// GetCommentary scans this list in order and uses the first entry whose EventID equals the
    /// action's string ID, so it must be filled before commentary is requested.
    /// </summary>
    public List<LiveMatchCommentary> LiveMatchMessages;
    /// <summary>
    /// Local calendar date on which the latest-ending fixture match ends. CheckFixtures sets it
    /// only when the fixture has matches; until then it keeps the default DateTime.
    /// </summary>
    private DateTime lastMatchInSeasonLocalDate;
    /// <summary>
    /// Makes sure the off-season path in Update schedules the standard notifications only once for
    /// this instance.
    /// </summary>
    private bool hasAlreadyCheckedNotificationOffSeason;
    /// <summary>
    /// CheckFixtures clears this at the start of every check. It is set again only when a live
    /// match is found or a tutorial match is loaded, and it serves as the default provider for the
    /// player and name lookups below.
    /// </summary>
    public LiveMatchData CurrentLiveMatchData { get; private set; }
    /// <summary>
    /// CheckFixtures resets this on every check to a placeholder whose ID is Guid.Empty. It then
    /// sets it to the first not-ended match in EndTime order, or to the tutorial match.
    /// </summary>
    public MatchData NextMatch { get; private set; }
    /// <summary>
    /// CheckFixtures never clears this, so it keeps its earlier value when a check finds no
    /// qualifying ended match.
    /// </summary>
    public MatchData LastMatchPlayed { get; private set; }
    /// <summary>
    /// One-based day of the league season from GetLeagueSeasonDay. It is 0 when there are no league
    /// matches for the user, and 1 during the tutorial.
    /// </summary>
    public int CurrentSeasonDay { get; private set; }
    public int LastSeasonDay { get { return TotalDayInSeason; } }

    private const int TotalDayInSeason = 28;
    /// <summary>
    /// Result of the locked-time queries. MatchDataManagerBusy means the answer is not yet known,
    /// so the caller should ask again later.
    /// </summary>
    public enum CupLockedTimeStatus
    { 
        NoLockedTime,
        HaveLockedTime,
        MatchDataManagerBusy,
    }
    /// <summary>
    /// Set to true by LoadingComplete and back to false by ReloadFixtures.
    /// TryGetNextMatchLockedTime reports busy while it is false during the season.
    /// </summary>
    public bool FixturesLoaded { get; private set; }
    public bool IsBusy { get { return isBusy; } }
    /// <summary>
    /// Seconds left until Update runs CheckFixtures again. CheckFixtures sets it to the time until
    /// the nearest match start, the end of a live match, or 900 by default. Update lowers it by
    /// frame time, and a value of zero or less triggers a check.
    /// </summary>
    private float CheckForLiveMatchDelay;
    /// <summary>
    /// Set to true when a fixture or live-match load starts and cleared by LoadingComplete, or just
    /// before a live load takes over. While true, Update does no polling and the waiting coroutines
    /// stay paused.
    /// </summary>
    private bool isBusy;
    /// <summary>
    /// Makes sure CheckFixtures schedules the standard notifications only after the first fixture
    /// load of this instance.
    /// </summary>
    private bool hasScheduledStandardLocalNotification;
    public DateTime LastMatchInSeasonLocalDate { get { return lastMatchInSeasonLocalDate; } }
    public float GetLiveMatchCountDown { get { return CheckForLiveMatchDelay; } }

    /// <summary>
    /// Created in Start with a reference back to this manager. Update, OnDestroy,
    /// OnApplicationPause and the fixture calls all go through it.
    /// </summary>
    private FixtureHandler fixtureHandler;
    private MatchReportHandler matchReportHandler;

    /// <summary>
    /// Unity runs Start before the first Update, so both handlers exist before Update, GetFixture
    /// or GetMatchReport use them.
    /// </summary>
    void Start()
    {
        fixtureHandler = new FixtureHandler(this);
        fixtureHandler.Initialize();
        matchReportHandler = new MatchReportHandler();
        matchReportHandler.Initialize();
    }

    void OnDestroy()
    {
        fixtureHandler.Dispose();
        matchReportHandler.Dispose();
    }

    /// <summary>
    /// Returns true if any match in the user's fixture is locked but not yet ended.
    /// CanModifySquadData makes the same check on freshly fetched data.
    /// </summary>
    public bool IsUserDuringMatchLocked(FixtureData fixtureData)
    {
        foreach(MatchData one in fixtureData.MyFixture)
        {
            if(one.MatchLocked && one.MatchEnded == false)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// The tutorial match counts as in season. Otherwise the club must have a League entry in its
    /// Competitives map, and a null map means off season.
    /// </summary>
    public bool IsDuringSeason()
    {
        var comps = UserManager.Instance.ClubData.Competitives;
        return TutorialManager.Instance.ShowTutorialMatch || (comps != null && comps.ContainsKey(CompetitiveType.League));
    }

    public CupLockedTimeStatus TryGetNextMatchLockedTime(out DateTime startLockedTime, out DateTime endLockedTime)
    {
        startLockedTime = new DateTime();
        endLockedTime = new DateTime();
        bool duringSeason = IsDuringSeason();
        // By C# precedence this reads as isBusy || (duringSeason && !FixturesLoaded). A load in
        // progress always reports busy, while unloaded fixtures only matter in season.
        if (isBusy || duringSeason && !FixturesLoaded)
        {
            return CupLockedTimeStatus.MatchDataManagerBusy;
        }
        // Off season, or once the next match has ended, there is no window to report, and both out
        // times stay at the default DateTime.
        if (!duringSeason || NextMatch.MatchEnded)
        {
            return CupLockedTimeStatus.NoLockedTime;
        }
        // The window runs from the match's LockedTime to its start time plus the match length. For
        // example, a start of 18:00 with a 30-minute match gives an end of 18:30.
        int matchDurationInMinute = DataManager.Instance.LiveMatchSettings.MatchDurationInMinute;
        startLockedTime = NextMatch.LockedTime;
        endLockedTime = NextMatch.Time.AddMinutes(matchDurationInMinute);

        return CupLockedTimeStatus.HaveLockedTime;
    }

    public CupLockedTimeStatus TryGetCupLockedTime(out DateTime startLockedTime, out DateTime endLockedTime)
    {
        // Uses the next-match window but starts it 2 minutes earlier: a LockedTime of 17:50
        // becomes 17:48. Any status other than HaveLockedTime is passed through with the times
        // untouched.
        CupLockedTimeStatus status = TryGetNextMatchLockedTime(out startLockedTime, out endLockedTime);
        if(status != CupLockedTimeStatus.HaveLockedTime)
        {
            return status;
        }
        int startLocakedTimeOffsetInMinute = 2;
        TimeSpan offset = TimeSpan.FromMinutes(startLocakedTimeOffsetInMinute);
        startLockedTime = startLockedTime - offset;

        return status;
    }


    public void GetFixture(bool isShowTutorial, UnityAction<bool, FixtureData> callback)
    {
        fixtureHandler.GetFixture(isShowTutorial, callback);
    }

    public void GetMatchReport(Guid matchID, UnityAction<bool, MatchReportData, MatchReward> callback)
    {
        matchReportHandler.GetMatchReport(matchID, callback);
    }

    void Update()
    {
        // The fixture handler is updated every frame, before any of the early returns below, so it
        // keeps running while this manager is busy or user data is missing.
        fixtureHandler.Update();

        if (isBusy || UserManager.Instance == null || UserManager.Instance.UserData == null || TopMenu.Instance == null )
        {
            return;
        }

        // A negative time until the end of the day means the server day has rolled over. A single
        // restart popup is shown, and the IsPopupActive check stops a new one from spawning every
        // frame. No fixture polling happens until restart.
        if(DataManager.Instance.TimeUntilEndOfDay < TimeSpan.Zero)
        {
            if(UIManager.inst.IsPopupActive("NetworkErrorPopup"))
            {
                return;
            }
            NetworkErrorPopup popup = UIManager.inst.SpawnPopup("NetworkErrorPopup") as NetworkErrorPopup;
            popup.TitleText.text = "New Day";
            popup.ButtonText.text = "Restart";
            popup.MessageText.text = "A new day has started. Press restart and wait for the game to refresh.";
            return;
        }

        bool isTutorial = TutorialManager.Instance.ShowTutorialMatch;
        // Outside the tutorial, a club with no League competition does no live-match polling. It
        // only schedules the standard notifications once.
        if (!isTutorial)
        {
            if (UserManager.Instance.ClubData.Competitives == null || !UserManager.Instance.ClubData.Competitives.ContainsKey(CompetitiveType.League))
            {
                if (!hasAlreadyCheckedNotificationOffSeason)
                {
                    LocalNotificationManager.Instance.ScheduleStandardNotifications();
                    hasAlreadyCheckedNotificationOffSeason = true;
                }

                return;
            }
        }

        // When the countdown has run out, fixtures are checked only while the Live screen is not
        // active. Otherwise the countdown stays at or below zero and the check is retried on each
        // frame.
        if (CheckForLiveMatchDelay <= 0.0f && !isBusy)
        {
            if(Live.Instance == null || !Live.Instance.gameObject.activeInHierarchy)
            {
                CheckFixtures(null);
            }
            return;
        }
        if(CheckForLiveMatchDelay > 0.0f)
        {
            CheckForLiveMatchDelay -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Does not fetch anything itself. Setting the delay to zero makes the next Update call
    /// CheckFixtures under the usual guards. If a load is already in flight, its tutorial or live
    /// branch may overwrite the zeroed delay.
    /// </summary>
    public void ReloadFixtures()
    {
        if (isBusy)
        {
            Debug.LogWarning("MatchDataManager: You are trying to reload fixture again when it is already loading. To get a better performance, optimize this.");
        }
        FixturesLoaded = false;
        CheckForLiveMatchDelay = 0.0f;
    }
    
    /// <summary>
    /// Counts how far the current server time is into the user's league schedule. Only matches
    /// where the user's club plays and whose LeagueType is League are counted. Each match date has
    /// its time of day removed before comparison.
    /// </summary>
    public int GetLeagueSeasonDay(FixtureData fixtureData)
    {
        Guid userClubID = UserManager.Instance.ClubData.ID;

        List<DateTime> leagueMatchesDay = new List<DateTime>();

        // A fixture with no league list gives day 0, the same as having no matching league games.
        if(fixtureData.LeagueFixture == null)
        {
            Debug.LogWarning("MatchDataManager: fixtureData.LeagueFixture is null. SeasonDay will be set to zero.");
            return 0;
        }
        foreach(MatchData data in fixtureData.LeagueFixture)
        {
            if (data.HomeClub.ID != userClubID  &&  data.AwayClub.ID != userClubID)
            {
                continue;
            }
            if (data.LeagueType != CompetitiveType.League)
            {
                continue;
            }

            DateTime date = data.Time;

            leagueMatchesDay.Add(new DateTime(date.Year, date.Month, date.Day));
        }

        if(leagueMatchesDay.Count == 0)
        {
            return 0;
        }

        DateTime currentTime = DataManager.Instance.ServerTime;

        // Starts at 1 and adds 1 for each match date already reached, stopping at the first future
        // date, so the list order matters. Example: matches on the 1st, 2nd and 3rd, with the time
        // at 10:00 on the 2nd: the 1st and 2nd are both reached, so day becomes 3.
        int day = 1; //because season day is not zero based, it should start from one
        foreach (DateTime oneDay in leagueMatchesDay)
        {
            if (currentTime < oneDay)
            {
                break;
            }
            day++;
        }

        //add one more day if current fixture is over because day is starting from 1
        DateTime lastMatchDay = leagueMatchesDay[leagueMatchesDay.Count - 1].AddDays(1);
        if(currentTime >= lastMatchDay)
        {
            day++;
        }
        return day;
    }

    /// <summary>
    /// Starts an asynchronous fixture check. The manager stays busy until LoadingComplete runs,
    /// either in this callback or in LoadLiveMatchData's callback when a live match is found.
    /// </summary>
    public void CheckFixtures(UnityAction onComplete)
    {
        CurrentLiveMatchData = null;
        // The 15-minute default applies only when no live match or sooner upcoming match lowers it
        // below.
        CheckForLiveMatchDelay = 900.0f; //15 mins
        isBusy = true;
        // The live button is turned off during the check unless a live match is already on screen.
        // LoadLiveMatchData turns it on again for a live match.
        if (!Live.IsShowingLiveMatch())
        {
            TopMenu.Instance.Menu.EnableLiveButton(false);
        }

        Debug.Log("--- Club ID:\n" + UserManager.Instance.ClubData.ID);
        Debug.Log("--- League ID:\n" + (UserManager.Instance.ClubData.Competitives != null && UserManager.Instance.ClubData.Competitives.ContainsKey(CompetitiveType.League) ? UserManager.Instance.ClubData.Competitives[CompetitiveType.League].ToString() : "null"));

        GetFixture(TutorialManager.Instance.ShowTutorialMatch, delegate (bool isShowTutorial, FixtureData fixtureData) 
        {
            // Matches that start before the club was founded are ignored, both for the last played
            // match and for live detection.
            DateTime clubCreateTime = UserManager.Instance.ClubData.FoundedDate.ToUniversalTime();

            NextMatch = new MatchData() { ID = Guid.Empty };
            if (isShowTutorial)
            {
                // Tutorial: uses the second fixture entry once the first tutorial match is done,
                // and sets it to start 300 seconds from now, polling again at that time. Live
                // detection and season counting are skipped.
                int matchIndex = TutorialManager.Instance.FirstTutorialMatchCompleted ? 1 : 0;

                MatchData tutorialMatch = fixtureData.MyFixture[matchIndex];
                tutorialMatch.Time = DateTime.Now.AddSeconds(300).ToUniversalTime();
                NextMatch = tutorialMatch;
                CheckForLiveMatchDelay = 300;
                CurrentSeasonDay = 1;

                LoadingComplete(onComplete);
                return;
            }

            var matches = fixtureData.MyFixture;
            // Sorting by EndTime makes NextMatch the not-ended match that ends first.
            // LastMatchPlayed becomes the last qualifying ended match before that point, because
            // each qualifying match overwrites the one before it.
            matches = matches.OrderBy(m => m.EndTime).ToList();

            foreach (MatchData matchData in matches)
            {
                //pick last match played after club registration
                if (matchData.MatchEnded)
                {
                    DateTime matchTime = matchData.Time.ToUniversalTime();
                    // An ended match counts as played only if it is also marked done and started
                    // after the club was founded.
                    if (matchTime > clubCreateTime && matchData.MatchDone)
                    {
                        LastMatchPlayed = matchData;
                    }

                    continue;
                }

                NextMatch = matchData;
                break;
            }

            CurrentSeasonDay = GetLeagueSeasonDay(fixtureData);
            if (matches.Count > 0)
            {
                int endIndex = matches.Count - 1;
                // The sorted list's last element ends latest, so its local date marks the end of
                // the season.
                lastMatchInSeasonLocalDate = matches[endIndex].EndTime.ToLocalTime().Date;
            }

            if (!hasScheduledStandardLocalNotification)
            {
                LocalNotificationManager.Instance.ScheduleStandardNotifications();
                hasScheduledStandardLocalNotification = true;
            }

            // Goes through the unsorted fixture. The first live match after club creation wins.
            // Its delay is set to the remaining live seconds plus 1, so the next poll lands just
            // after it ends.
            foreach (MatchData matchData in fixtureData.MyFixture)
            {
                Debug.Log("match id:\n" + matchData.ID);
                DateTime matchDateTime = matchData.Time.ToUniversalTime();
                if (matchData.IsLive && matchDateTime > clubCreateTime)
                {
                    CheckForLiveMatchDelay = (float) matchData.RemainingLiveTime.TotalSeconds + 1;

                    CurrentLiveMatchData = new LiveMatchData();
                    // isBusy is cleared only because LoadLiveMatchData sets it again at once. The
                    // return skips LoadingComplete here, since the live load's callback calls it
                    // instead.
                    isBusy = false;
                    LoadLiveMatchData(matchData, CurrentLiveMatchData, onComplete);
                    return;
                }

                // Matches that have already started (negative time) are ignored. Otherwise the
                // delay shrinks to the nearest start: with the default 900 and a match 420 seconds
                // away, the next poll is in 420 seconds.
                float remainingTime = (float)matchData.TimeUntilMatch.TotalSeconds;
                if (remainingTime >= 0.0f && remainingTime < CheckForLiveMatchDelay)
                {
                    CheckForLiveMatchDelay = remainingTime;
                }
            }

            LoadingComplete(onComplete);
        });
    }

    public void LoadTutorialMatch(UnityAction onComplete)
    {
        StartCoroutine(LoadTutorialMatchRoutine(onComplete));
    }

    /// <summary>
    /// Waits for any fixture load to finish so NextMatch holds the tutorial match chosen by
    /// CheckFixtures. It then starts that match now with the user's club at home and loads its
    /// record as the current live match.
    /// </summary>
    IEnumerator LoadTutorialMatchRoutine(UnityAction onComplete)
    {
        yield return new WaitWhile(() => isBusy);

        MatchData match = NextMatch;
        match.Time = DateTime.UtcNow;
        match.HomeClub.ID = UserManager.Instance.ClubData.ID;

        NextMatch = match;

        TopMenu.Instance.Menu.EnableLiveButton(true);
        // Polls again one second after the tutorial match's live time runs out.
        CheckForLiveMatchDelay = (float)match.RemainingLiveTime.TotalSeconds + 1;

        CurrentLiveMatchData = new LiveMatchData();
        CurrentLiveMatchData.isTutorialMatch = true;
        LoadLiveMatchData(match, CurrentLiveMatchData, onComplete);
    }

    /// <summary>
    /// Sets busy, then asks the server for the match record of this match and the user's club. Any
    /// failure sets resultData.isFailToLoad, finishes loading and skips the Live screen update.
    /// </summary>
    public void LoadLiveMatchData(MatchData matchData, LiveMatchData resultData, UnityAction onComplete)
    {
        isBusy = true;
        NetworkController.Instance.GetMatchRecord(matchData.ID, UserManager.Instance.ClubData.ID, TutorialManager.Instance.ShowTutorialMatch, delegate (bool success, JObject data)
        {
            if (!success)
            {
                Debug.LogError("MatchDataManager: unable to get LiveMatchData from server. Other system that requires this data must deal with it.");
                resultData.isFailToLoad = true;
                LoadingComplete(onComplete);
                return;
            }

            resultData.isFailToLoad = false;
            Debug.Log("MatchDataManager: match record data:");
            // Unity reports systemMemorySize in megabytes, so the full response is logged only on
            // devices with more than about 2 GB of memory.
            if (SystemInfo.systemMemorySize > 2000)
            {
                Debug.Log(data);
            }

            var matchRecord = NetworkResponseHelper.GetData<MatchRecord>(NetworkKeys.matchResultData, data);
            MatchReward matchReward = NetworkResponseHelper.GetData<MatchReward>(NetworkKeys.matchRewardData, data);
            var matchReportData = NetworkResponseHelper.GetData<MatchReportData>(NetworkKeys.matchReportData, data);

            // All three payloads are needed, and a missing one is treated like a failed request.
            if (matchRecord == null || matchReportData == null || matchReward == null)
            {
                resultData.isFailToLoad = true;
                Debug.LogWarning("MatchDataManager: unable to get LiveMatchData from server. Other system that requires this data must deal with it.");
                LoadingComplete(onComplete);
                return;
            }

            matchReportData.isNewMatchReport = true;

            string previousPage = TopMenu.Instance.Menu.CurrentPage;
            // In the tutorial, the record's home club is replaced with the user's own club data,
            // so the name lookups resolve against local data.
            if (TutorialManager.Instance.ShowTutorialMatch)
            {
                matchRecord.HomeTeam.Club = UserManager.Instance.ClubData;
            }

            ProcessMatchRecord(matchData, matchRecord, matchReward, resultData);
            // The end-of-match routine starts only for a live match whose result object is still
            // the current one, since a later CheckFixtures may have replaced or cleared
            // CurrentLiveMatchData.
            if (matchData.IsLive && CurrentLiveMatchData == resultData)
            {
                StartCoroutine(LiveEndRoutine(data));
                TopMenu.Instance.Menu.EnableLiveButton(true);

            }
            // LoadingComplete runs before the Live screen receives the data, so onComplete sees
            // the manager as not busy.
            LoadingComplete(onComplete);

            Live.Instance.SetCurrentLiveMatchData(resultData, matchReportData, matchReward, previousPage);
        });
    }

    /// <summary>
    /// Keeps the LiveMatchData that was current at start, then waits in real time, ignoring
    /// timeScale, until 2 seconds after the match's live time runs out. Outside the tutorial, it
    /// then copies that match's player squad into the user data and updates achievements from the
    /// original response.
    /// </summary>
    IEnumerator LiveEndRoutine(JObject data)
    {
        LiveMatchData liveMatchData = CurrentLiveMatchData;
        float secondsToWait = (float) liveMatchData.matchData.RemainingLiveTime.TotalSeconds;
        yield return new WaitForSecondsRealtime(secondsToWait + 2);

        if(!TutorialManager.Instance.ShowTutorialMatch)
        {
            UserManager.Instance.SquadData = liveMatchData.PlayerSquad;
            AchievementManager.Instance.UpdateAchievements(data);
        }
       
    }

    /// <summary>
    /// Single completion point for every load path. Busy is cleared and FixturesLoaded is set
    /// before the callback runs, so the callback can start a new load.
    /// </summary>
    void LoadingComplete(UnityAction onComplete)
    {
        isBusy = false;
        
        FixturesLoaded = true;
        
        if (onComplete != null)
        {
            onComplete();
        }
    }

    #region Process Match Comments

    /// <summary>
    /// True for the five dismissal event types. These match the out cases in
    /// ProcessMatchRecordEvent, which also set the ball's out reason.
    /// </summary>
    public static bool IsMatchOutReasonEvent(MatchRecordEvent.Event eventType)
    {
        return eventType == MatchRecordEvent.Event.BATSMAN_OUT_BOWL ||
            eventType == MatchRecordEvent.Event.BATSMAN_OUT_CAUGHT ||
            eventType == MatchRecordEvent.Event.BATSMAN_OUT_RUN ||
            eventType == MatchRecordEvent.Event.BATSMAN_OUT_STUMPED ||
            eventType == MatchRecordEvent.Event.BATSMAN_OUT_LBW;
    }

    /// <summary>
    /// True for the batsman, bowler and fielder injury events, whose detail holds an optional club
    /// ID and replacement ID.
    /// </summary>
    public static bool IsMatchInjuryReasonEvent(MatchRecordEvent.Event eventType)
    {
        return eventType == MatchRecordEvent.Event.BATSMAN_INJURIES ||
            eventType == MatchRecordEvent.Event.BOWLER_INJURIES ||
            eventType == MatchRecordEvent.Event.FIELDER_INJURIES;
    }

    /// <summary>
    /// True for the boundary (4) and out-of-field (6) events.
    /// </summary>
    public static bool IsMatchScore4Or6Event(MatchRecordEvent.Event eventType)
    {
        return eventType == MatchRecordEvent.Event.BALL_HIT_BOUNDARY ||
            eventType == MatchRecordEvent.Event.BALL_OUT_OF_FIELD;
    }

    /// <summary>
    /// True for events of 1, 2 or 3 running runs, but not 0 runs or the more-than-3 event.
    /// </summary>
    public static bool IsMatchDo1To3RunEvent(MatchRecordEvent.Event eventType)
    {
        return eventType == MatchRecordEvent.Event.BATSMAN_DO_1_RUN ||
           eventType == MatchRecordEvent.Event.BATSMAN_DO_2_RUN ||
           eventType == MatchRecordEvent.Event.BATSMAN_DO_3_RUN;
    }

    /// <summary>
    /// Process match data from server to match comment used in Live 
    /// </summary>
    public static void ProcessMatchRecord(MatchData matchData, MatchRecord matchRecord, MatchReward matchReward, LiveMatchData resultData)
    {
        // Rebuilds resultData from scratch. PlayerTeam and Opponent are chosen by comparing the
        // record's home club with the user's club, while IsHomeTeam compares the fixture's home
        // club instead.
        resultData.matchData = matchData;
        resultData.Overs = new List<LiveOverData>();
        resultData.PlayerTeam = matchRecord.HomeTeam.Club.ID == UserManager.Instance.ClubData.ID ? matchRecord.HomeTeam : matchRecord.AwayTeam;
        resultData.Opponent = matchRecord.HomeTeam.Club.ID == UserManager.Instance.ClubData.ID ? matchRecord.AwayTeam : matchRecord.HomeTeam;
        resultData.IsHomeTeam = matchData.HomeClub.ID == UserManager.Instance.ClubData.ID;
        resultData.Stats = new LiveStats();
        resultData.Stats.SetLiveMatchData(resultData);
        resultData.ManOfTheMatch = matchRecord.ManOfMatch;
        resultData.matchReward = matchReward;
        resultData.Visualization = new MatchVisualizationData();
        resultData.Visualization.VisualizationsData = new List<BallVisualizationData>();

        // An event is shown when a selected entry has the same inning, over and ball. Every event
        // on a ball gets the same flag, so the ball's Show value is the same whichever event comes
        // last.
        foreach (MatchRecordEvent matchEvent in matchRecord.Events)
        {
            bool show = matchRecord.SelectedEvents.Exists(
                delegate (MatchTimeLine selected)
                {
                    return selected.Inning == matchEvent.Inning &&
                        selected.Over == matchEvent.Over &&
                        selected.Ball == matchEvent.Ball;
                });

            ProcessMatchRecordEvent(matchEvent, show, resultData);
        }

        // Ball visualisation data is appended only after all events have been turned into overs
        // and balls.
        resultData.Visualization.VisualizationsData.AddRange(matchRecord.BallVisualizationData);
        resultData.LogData();
    }

    /// <summary>
    /// Turns one server event into a LiveActionData and attaches it to its ball within its over.
    /// Overs and balls are fetched or created by inning, over and ball number. A non-empty
    /// MainActor is always added under the actor key.
    /// </summary>
    private static void ProcessMatchRecordEvent(MatchRecordEvent matchEvent, bool show, LiveMatchData resultData)
    {
        LiveActionData eventData;
        eventData = new LiveActionData();

        eventData.EventID = matchEvent.EventType;
        if (matchEvent.MainActor != Guid.Empty)
        {
            eventData.AddParam(actorKey, matchEvent.MainActor);
        }

        LiveOverData liveOverData = resultData.GetOrAddLiveOverData(matchEvent.Inning, matchEvent.Over);
        LiveBallData liveBallData = liveOverData.GetOrAddLiveBallData(matchEvent.Ball);
        liveBallData.Show = show;

        // eventRawDetail is a '|'-separated list. Cases that read a fixed position need at least
        // that many fields, and each field used as a Guid must parse, or the indexing or Guid
        // constructor throws.
        switch (matchEvent.EventType)
        {
            // Bowled out: detail field 1 is used as both the out maker and the bowler.
            case MatchRecordEvent.Event.BATSMAN_OUT_BOWL:
                eventData.ID = "BatmanOutBowl";
                liveBallData.Out = LiveBallData.OutReason.BowlOut;
                string[] bowlOutDetail = matchEvent.eventRawDetail.Split('|');
                eventData.AddParam(outMakerKey, new Guid(bowlOutDetail[1]));
                eventData.AddParam(bowlerKey, new Guid(bowlOutDetail[1]));
                break;
            // Caught out: field 1 is the out maker and field 2 the bowler. Run out, stumped and
            // LBW below use the same layout.
            case MatchRecordEvent.Event.BATSMAN_OUT_CAUGHT:
                eventData.ID = "BatmanOutCaught";
                liveBallData.Out = LiveBallData.OutReason.CatchOut;
                string[] catchOutDetail = matchEvent.eventRawDetail.Split('|');
                eventData.AddParam(outMakerKey, new Guid(catchOutDetail[1]));
                eventData.AddParam(bowlerKey, new Guid(catchOutDetail[2]));
                break;
            case MatchRecordEvent.Event.BATSMAN_OUT_RUN:
                eventData.ID = "BatmanOutRun";
                liveBallData.Out = LiveBallData.OutReason.RunOut;
                string[] runOutDetail = matchEvent.eventRawDetail.Split('|');
                eventData.AddParam(outMakerKey, new Guid(runOutDetail[1]));
                eventData.AddParam(bowlerKey, new Guid(runOutDetail[2]));
                break;
            case MatchRecordEvent.Event.BATSMAN_OUT_STUMPED:
                eventData.ID = "BatmanOutStumped";
                liveBallData.Out = LiveBallData.OutReason.StompOut;
                string[] stumpedOutDetail = matchEvent.eventRawDetail.Split('|');
                eventData.AddParam(outMakerKey, new Guid(stumpedOutDetail[1]));
                eventData.AddParam(bowlerKey, new Guid(stumpedOutDetail[2]));
                break;
            case MatchRecordEvent.Event.BATSMAN_OUT_LBW:
                eventData.ID = "BatmanOutLBW";
                liveBallData.Out = LiveBallData.OutReason.LbwOut;
                string[] lbwOutDetail = matchEvent.eventRawDetail.Split('|');
                eventData.AddParam(outMakerKey, new Guid(lbwOutDetail[1]));
                eventData.AddParam(bowlerKey, new Guid(lbwOutDetail[2]));
                break;
            case MatchRecordEvent.Event.BATSMAN_INJURIES:
                eventData.ID = "BatmanInjuries";
                string[] batsManInJuriesEventRawDetail = matchEvent.eventRawDetail.Split('|');
                // Injury detail: field 0 is the club and field 1 the replacement player. Either is
                // skipped when missing or empty, so these cases never read past the array.
                if (batsManInJuriesEventRawDetail.Length > 0 && !string.IsNullOrEmpty(batsManInJuriesEventRawDetail[0]))
                {
                    eventData.AddParam(clubKey, new Guid(batsManInJuriesEventRawDetail[0]));
                }
                if (batsManInJuriesEventRawDetail.Length > 1 && !string.IsNullOrEmpty(batsManInJuriesEventRawDetail[1]))
                {
                    eventData.AddParam(replacementKey, new Guid(batsManInJuriesEventRawDetail[1]));
                }
                break;
            case MatchRecordEvent.Event.BOWLER_INJURIES:
                eventData.ID = "BowlerInjuries";
                string[] bowlerInJuriesEventRawDetail = matchEvent.eventRawDetail.Split('|');
                if (bowlerInJuriesEventRawDetail.Length > 0 && !string.IsNullOrEmpty(bowlerInJuriesEventRawDetail[0]))
                {
                    eventData.AddParam(clubKey, new Guid(bowlerInJuriesEventRawDetail[0]));
                }
                if (bowlerInJuriesEventRawDetail.Length > 1 && !string.IsNullOrEmpty(bowlerInJuriesEventRawDetail[1]))
                {
                    eventData.AddParam(replacementKey, new Guid(bowlerInJuriesEventRawDetail[1]));
                }
                break;
            case MatchRecordEvent.Event.FIELDER_INJURIES:
                eventData.ID = "FielderInjuries";
                string[] fielderInJuriesEventRawDetail = matchEvent.eventRawDetail.Split('|');
                if (fielderInJuriesEventRawDetail.Length > 0 && !string.IsNullOrEmpty(fielderInJuriesEventRawDetail[0]))
                {
                    eventData.AddParam(clubKey, new Guid(fielderInJuriesEventRawDetail[0]));
                }
                if (fielderInJuriesEventRawDetail.Length > 1 && !string.IsNullOrEmpty(fielderInJuriesEventRawDetail[1]))
                {
                    eventData.AddParam(replacementKey, new Guid(fielderInJuriesEventRawDetail[1]));
                }
                break;
            case MatchRecordEvent.Event.PLAYER_IN:
                eventData.ID = "PlayerIn";
                break;
            case MatchRecordEvent.Event.PLAYER_OUT:
                eventData.ID = "PlayerOut";
                // The whole detail string, when present, is the ID of the player coming in.
                if (!string.IsNullOrEmpty(matchEvent.eventRawDetail))
                {
                    eventData.AddParam(playerInKey, new Guid(matchEvent.eventRawDetail));
                }

                break;
            case MatchRecordEvent.Event.BALL_OUT_OF_FIELD:
                eventData.ID = "BallOutOfField";
                // Six: adds 6 to the ball's runs, with the bowler in field 1. An optional field 2
                // is passed through as text under the achieved key, which the 1-, 2- and 3-run
                // cases also do.
                liveBallData.Runs += 6;
                string[] outOfFieldRawDetail = matchEvent.eventRawDetail.Split('|');
                eventData.AddParam(scoreKey, 6);
                eventData.AddParam(bowlerKey, new Guid(outOfFieldRawDetail[1]));

                if (outOfFieldRawDetail.Length > 2)
                {
                    eventData.AddParam(achievedKey, outOfFieldRawDetail[2]);
                }
                break;
            case MatchRecordEvent.Event.BALL_HIT_BOUNDARY:
                eventData.ID = "BallHitBoundry";
                liveBallData.Runs += 4;
                string[] hitBoundaryRawDetail = matchEvent.eventRawDetail.Split('|');
                eventData.AddParam(scoreKey, 4);
                eventData.AddParam(bowlerKey, new Guid(hitBoundaryRawDetail[1]));

                if (hitBoundaryRawDetail.Length > 2)
                {
                    eventData.AddParam(achievedKey, hitBoundaryRawDetail[2]);
                }
                break;
            case MatchRecordEvent.Event.BATSMAN_DO_MORE_THAN_3_RUN:
                Debug.LogError("MatchDataManager: event " + MatchRecordEvent.Event.BATSMAN_DO_MORE_THAN_3_RUN + " should not be sent from backend anymore.");
                eventData.ID = "BatmanDidMoreThan3Runs";
                string[] moreThan3RunDetail = matchEvent.eventRawDetail.Split('|');
                // The run count comes from field 0 here rather than being fixed, and int.Parse
                // throws if it is not a whole number.
                int moreThan3RunScore = int.Parse(moreThan3RunDetail[0]);
                liveBallData.Runs += moreThan3RunScore;
                eventData.AddParam(scoreKey, moreThan3RunScore);
                eventData.AddParam(bowlerKey, new Guid(moreThan3RunDetail[1]));

                break;
            case MatchRecordEvent.Event.BATSMAN_DO_3_RUN:
                eventData.ID = "BatmanDid3Runs";
                liveBallData.Runs += 3;
                string[] did3RunRawDetail = matchEvent.eventRawDetail.Split('|');
                eventData.AddParam(scoreKey, 3);
                eventData.AddParam(bowlerKey, new Guid(did3RunRawDetail[1]));

                if (did3RunRawDetail.Length > 2)
                {
                    eventData.AddParam(achievedKey, did3RunRawDetail[2]);
                }
                break;
            case MatchRecordEvent.Event.ILLEGAL_BOWLED_BALL_NB:
                // No-ball and wide actions add no runs here. GetScoreTicker counts them and
                // subtracts one run per such action from the ball's total.
                eventData.ID = "IllegalBowledBallNB";
                break;
            case MatchRecordEvent.Event.ILLEGAL_BOWLED_BALL_WD:
                eventData.ID = "IllegalBowledBallWD";
                break;
            case MatchRecordEvent.Event.BATSMAN_DO_2_RUN:
                eventData.ID = "BatmanDid2Runs";
                liveBallData.Runs += 2;
                string[] did2RunRawDetail = matchEvent.eventRawDetail.Split('|');
                eventData.AddParam(scoreKey, 2);
                eventData.AddParam(bowlerKey, new Guid(did2RunRawDetail[1]));

                if (did2RunRawDetail.Length > 2)
                {
                    eventData.AddParam(achievedKey, did2RunRawDetail[2]);
                }
                break;
            case MatchRecordEvent.Event.BATSMAN_DO_1_RUN:
                eventData.ID = "BatmanDid1Run";
                ++liveBallData.Runs;
                string[] did1RunRawDetail = matchEvent.eventRawDetail.Split('|');
                eventData.AddParam(scoreKey, 1);
                eventData.AddParam(bowlerKey, new Guid(did1RunRawDetail[1]));

                if (did1RunRawDetail.Length > 2)
                {
                    eventData.AddParam(achievedKey, did1RunRawDetail[2]);
                }
                break;
            case MatchRecordEvent.Event.BATSMAN_DO_0_RUN:
                eventData.ID = "BatmanDid0Run";
                string[] did0RunRawDetail = matchEvent.eventRawDetail.Split('|');
                eventData.AddParam(bowlerKey, new Guid(did0RunRawDetail[1]));
                break;
            case MatchRecordEvent.Event.TEAM_BATS_FIRST:
                eventData.ID = "TeamBatFirst";
                // Records whether the home side bats first by comparing the event's actor with the
                // home team's club.
                resultData.HomeBatFirst = matchEvent.MainActor == resultData.HomeTeam.Club.ID;
                break;
            case MatchRecordEvent.Event.TEAM_RESULT:
                eventData.ID = "TeamResult";
                // Only the result event whose actor is the user's club sets Result, so the stored
                // result is the user's outcome. Other result events are kept only as actions.
                if (matchEvent.eventRawDetail != null && matchEvent.MainActor == UserManager.Instance.ClubData.ID)
                {
                    ParseMatchResult(matchEvent, resultData);
                }
                break;
            case MatchRecordEvent.Event.ASSIGN_BATSMAN_A:
                eventData.ID = "AssignBatmanA";
                break;
            case MatchRecordEvent.Event.ASSIGN_BATSMAN_B:
                eventData.ID = "AssignBatmanB";
                break;
            case MatchRecordEvent.Event.ASSIGN_BOWLER:
                eventData.ID = "AssignBowler";
                break;
            case MatchRecordEvent.Event.ILLEGAL_BOWLED_BALL_ATK_EXTRA:
                eventData.ID = "IllegalBowledBallAtkExtra";
                // This extra adds one run to the ball and reports a score of 1.
                liveBallData.Runs += 1;
                eventData.AddParam(scoreKey, 1);
                break;
            case MatchRecordEvent.Event.ILLEGAL_BOWLED_BALL_DEF_EXTRA:
                eventData.ID = "IllegalBowledBallDefExtra";
                break;
            case MatchRecordEvent.Event.FIELDER_THROW_BALL_BACK:
                eventData.ID = "FielderThrowBallBack";
                break;
            case MatchRecordEvent.Event.FILDER_MISSED_BALL:
                eventData.ID = "FielderMissedBall";
                break;
            case MatchRecordEvent.Event.FILDER_CATCH_BALL_ON_GROUND:
                eventData.ID = "FielderCatchBallOnGround";
                break;
            case MatchRecordEvent.Event.BATSMAN_HIT_BALL:
                eventData.ID = "BatmanHitBall";
                break;
            case MatchRecordEvent.Event.BATSMAN_NOT_HIT_BALL:
                eventData.ID = "BatmanDidNotHitBall";
                break;
            case MatchRecordEvent.Event.BATSMAN_LEAVE:
                eventData.ID = "BatmanLeave";
                break;
            case MatchRecordEvent.Event.BOWLER_THROW_BALL:
                eventData.ID = "BowlerThrowBall";
                break;
            case MatchRecordEvent.Event.ASSIGN_WICKETKEEPER:
                eventData.ID = "AssignWicketKeeper";
                break;
            case MatchRecordEvent.Event.WICKETKEEPER_CATCH_BALL:
                eventData.ID = "WicketKeeperCatchBall";
                break;
            case MatchRecordEvent.Event.BATSMAN_BATS:
                eventData.ID = "BatmanBat";
                // The whole detail string is parsed as one Guid and stored under the bowler key.
                eventData.AddParam(bowlerKey, new Guid(matchEvent.eventRawDetail));
                break;
            // These recognised events are still added to the ball, but no ID or parameters are set
            // here.
            case MatchRecordEvent.Event.PLAYER_EXCHANGE:
            case MatchRecordEvent.Event.TIE_BREAKER:
            case MatchRecordEvent.Event.END_GAME_PLAYED_ALL_OVER:
            case MatchRecordEvent.Event.END_GAME_BATSMEN_OUT:
            case MatchRecordEvent.Event.END_GAME_MORE_SCORE:
                break;
            default:
                // Unlisted event types return before the action is appended and before the ball
                // and over are written back.
                return;
        }

        // The action is appended, then the updated ball is written into its over and the over into
        // the match, in that order.
        liveBallData.Actions.Add(eventData);
        liveOverData.ReplaceLiveBallData(liveBallData);
        resultData.ReplaceLiveOverData(liveOverData);
    }

    /// <summary>
    /// Converts the server's result name to the client result value. Enum.Parse needs an exact
    /// member name and throws on anything else. A parsed value with no case here leaves Result
    /// unchanged.
    /// </summary>
    private static void ParseMatchResult(MatchRecordEvent matchEvent, LiveMatchData resultData)
    {
        switch ((MatchRecordEvent.MatchResult)Enum.Parse(typeof(MatchRecordEvent.MatchResult), matchEvent.eventRawDetail))
        {
            case MatchRecordEvent.MatchResult.WIN_NORMAL:
                resultData.Result = MatchResult.WinNormal;
                break;
            case MatchRecordEvent.MatchResult.WIN_TIE:
                resultData.Result = MatchResult.WinTie;
                break;
            case MatchRecordEvent.MatchResult.WIN_BYE:
                resultData.Result = MatchResult.WinBye;
                break;
            case MatchRecordEvent.MatchResult.DRAW:
                resultData.Result = MatchResult.Draw;
                break;
            case MatchRecordEvent.MatchResult.LOSE:
                resultData.Result = MatchResult.Lose;
                break;
        }

    }

    int GetProperLastNameLengthForComment(int messageLength)
    {
        // Takes 7 characters off the message length, then caps last names at 11 characters for
        // long messages and 18 otherwise. For example, length 70 gives 63, so the cap is 11;
        // length 60 gives 53, so the cap is 18.
        int messageTrimmedLength = messageLength - 7;  // to reduce some uncessary break

        if (messageTrimmedLength >= 59)
        {
            return 11;
        }
        return 18;
    }

    /// <summary>
    /// Uses the first commentary entry whose EventID equals the action's ID. From it, a random
    /// message is picked, localised, and every placeholder filled in. With no matching entry, a
    /// readable "missing commentary" string is returned instead of throwing.
    /// </summary>
    public string GetCommentary(LiveMatchData liveMatchData, LiveActionData liveMatchEvent)
    {
        foreach (LiveMatchCommentary commentary in LiveMatchMessages)
        {
            if (commentary.EventID != liveMatchEvent.ID)
            {
                continue;
            }

            string[] messages = commentary.Messages;
            // Unity's integer Random.Range excludes the maximum, so any index in the array can be
            // picked. An empty Messages array makes this indexing throw.
            string message = messages[UnityEngine.Random.Range(0, messages.Length)];

            string text = Singleton<LocalizationManager>.Instance.GetText(message);

            foreach (LiveActionData.Param data in liveMatchEvent.Params())
            {
                if (string.IsNullOrEmpty(data.Key))
                {
                    continue;
                }

                // Each parameter fills its key by ID name, then text, then number, in that order
                // of priority. The name trim limit is worked out from the text as it stands after
                // earlier replacements. string.Replace fills every occurrence of the key.
                if (data.ID != Guid.Empty)
                {
                    int trimLastNameAt = GetProperLastNameLengthForComment(text.Length);
                    text = text.Replace(data.Key, GetNameFromID(data.ID, liveMatchData, true, trimLastNameAt));
                }
                else if (!string.IsNullOrEmpty(data.Text))
                {
                    text = text.Replace(data.Key, data.Text);
                }
                else
                {
                    text = text.Replace(data.Key, data.Number.ToString());
                }
            }

            return text;
        }

        return "missing commentary: " + liveMatchEvent.ID + " EventID: " + liveMatchEvent.EventID;
    }

    /// <summary>
    /// Falls back to the current live match when no provider is given. Searches the user's squad
    /// first, then the opponent's, and returns null if the ID is in neither.
    /// </summary>
    public PlayerData GetPlayerFromID(Guid id, IMatchReportDataProvider provider = null)
    {
        if(provider == null)
        {
            provider = CurrentLiveMatchData;
        }
        //search for player in home team
        foreach (PlayerData homeTeamPlayer in provider.GetPlayerSquad().Players)
        {
            if (homeTeamPlayer.ID == id)
            {
                return homeTeamPlayer;
            }
        }

        //search for player in away team
        foreach (PlayerData awayTeamPlayer in provider.GetOpponentTeam().Squad.Players)
        {
            if (awayTeamPlayer.ID == id)
            {
                return awayTeamPlayer;
            }
        }

        return null;
    }

    /// <summary>
    /// The home squad is the user's squad when the provider says the user is at home, and the
    /// opponent's squad otherwise. The player is matched by ID within it.
    /// </summary>
    public bool IsHomePlayer(PlayerData playerData, IMatchReportDataProvider provider = null)
    {
        if(provider == null)
        {
            provider = CurrentLiveMatchData;
        }
        //search for player in home team
        SquadData playerSquadData = provider.GetIsHomeTeam() ? provider.GetPlayerSquad() : provider.GetOpponentTeam().Squad;

        foreach (PlayerData homeTeamPlayer in playerSquadData.Players)
        {
            if (homeTeamPlayer.ID == playerData.ID)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Looks the ID up in the home squad, then the away squad, then the user's club, then the
    /// opponent's club. If none match, it returns the ID in angle brackets. A first name alone is
    /// returned unless includeLastName is set, and the last-name limit defaults to 12.
    /// </summary>
    public string GetNameFromID(Guid id, IMatchReportDataProvider provider = null, bool includeLastName = false, int? trimLastNameIfExceed = null)
    {
        if(provider == null)
        {
            provider = CurrentLiveMatchData;
        }
        SquadData homeSquad = provider.GetHomeTeam().Squad;
        SquadData awaySquad = provider.GetAwayTeam().Squad;
        if (TutorialManager.Instance.ShowTutorialMatch)
        {
            //we need to make the player id consistent between live & report data
            //in live data, only home team's id are server's GUID, while the away team's id is fake GUID
            //in report data, home team's id is server' GUID, the away team's id, home team's id, away team's id
            //and all player's id are all server's GUID
            //however, in tutorial, we need to use all local player info, including user's clubid and player id
            //so we have to do some trick here to make sure we always retreive the correct name from either live or report data
            //First check homeTeam squad from live, then check the awayyTeam squad from live
            //if id is in homeTeam in live, id remains unchanged ( still local data)
            //if id is in awayTeam in live, id is changed to uniform to the server random version
            //if not in live,a actual team club ID from report
            id = ReplaceTutorialID(provider.GetHomeTeam(), provider.GetAwayTeam(), id);
            // In the tutorial, home players are looked up in the user's real squad, whose IDs are
            // the ones ReplaceTutorialID maps to.
            homeSquad = UserManager.Instance.SquadData;
        }

        foreach (PlayerData homeTeamPlayer in homeSquad.Players)
        {
            if (trimLastNameIfExceed != null)
            {
                if (homeTeamPlayer.ID == id)
                {
                    return includeLastName ? PlayerUtils.FormatName(homeTeamPlayer.FirstName, homeTeamPlayer.LastName, trimLastNameIfExceed.Value) : homeTeamPlayer.FirstName;
                }
            }
            else
            {
                if (homeTeamPlayer.ID == id)
                {
                    return includeLastName ? PlayerUtils.FormatName(homeTeamPlayer.FirstName, homeTeamPlayer.LastName, 12) : homeTeamPlayer.FirstName;
                }
            }
        }

        //search for player in away team
        foreach (PlayerData awayTeamPlayer in awaySquad.Players)
        {
            if (trimLastNameIfExceed != null && awayTeamPlayer.ID == id)
            {
                return includeLastName ? PlayerUtils.FormatName(awayTeamPlayer.FirstName, awayTeamPlayer.LastName, trimLastNameIfExceed.Value) : awayTeamPlayer.FirstName;
            }
            else if (awayTeamPlayer.ID == id)
            {
                return includeLastName ? PlayerUtils.FormatName(awayTeamPlayer.FirstName, awayTeamPlayer.LastName, 12) : awayTeamPlayer.FirstName;
            }
        }

        // Club IDs are checked only after both squads, so a player whose ID matched first would
        // win.
        if (id == UserManager.Instance.ClubData.ID)
        {
            return UserManager.Instance.ClubData.Name;
        }

        if (id == provider.GetOpponentTeam().Club.ID)
        {
            return provider.GetOpponentTeam().Club.Name;
        }

        return string.Format("<id: {0}>", id);
    }

    /// <summary>
    /// Builds a text ticker from fromBall to toBall inclusive. Each ball shows "NB "/"WD " markers
    /// for illegal deliveries, then "W" for a dismissal or the runs otherwise, followed by a space.
    /// Each finished over adds "| ".
    /// </summary>
    public string GetScoreTicker(LiveMatchData liveMatchData, MatchTimeLine fromBall, MatchTimeLine toBall)
    {
        if (liveMatchData == null)
        {
            liveMatchData = CurrentLiveMatchData;
        }
        StringBuilder result = new StringBuilder();

        MatchTimeLine currentBall = fromBall;
        // Zeroing the ball number lets the over-level comparison keep the over that contains
        // fromBall, while the ball-level check below skips that over's earlier balls.
        currentBall.Ball = 0;

        foreach (LiveOverData over in liveMatchData.Overs)
        {
            if (over.Timeline < currentBall)
            {
                continue;
            }

            foreach (LiveBallData ball in over.Balls)
            {
                if (ball.Timeline < fromBall)
                {
                    continue;
                }

                // The first ball past toBall ends the ticker at once, so the last over gets no "|
                // " separator.
                if (ball.Timeline > toBall)
                {
                    return result.ToString();
                }

                int prefixNB_WD = 0;
                foreach (LiveActionData action in ball.Actions)
                {
                    if (action.ID == "IllegalBowledBallNB")
                    {
                        result.Append("NB ");
                        ++prefixNB_WD;
                    }
                    else if (action.ID == "IllegalBowledBallWD")
                    {
                        result.Append("WD ");
                        ++prefixNB_WD;
                    }
                }
                if (ball.HasAction("BatmanOutBowl") || ball.HasAction("BatmanOutCaught") || ball.HasAction("BatmanOutRun") || ball.HasAction("BatmanOutStumped") || ball.HasAction("BatmanOutLBW"))
                {
                    result.Append("W");
                }
                else
                {
                    // One run is taken off per NB/WD marker. For example, a ball with a wide and 1
                    // total run shows as "WD 0".
                    result.Append(ball.Runs - prefixNB_WD);
                }
                     
                result.Append(' ');
            }
            result.Append("| ");
        }
        return result.ToString();
    }

    /// <summary>
    /// Sets both totals to zero whatever the arguments are. The string overload and GetRunsToWin
    /// are built on this result.
    /// </summary>
    public void GetMainScore(int inning, int currentOver, int currentBall, out int totalRuns, out int totalWicketLost)
    {
        totalRuns = 0;
        totalWicketLost = 0;
    }

    public string GetMainScore(int inning, int currentOver, int currentBall)
    {
        int totalRuns, totalWicketLost;
        GetMainScore(inning, currentOver, currentBall, out totalRuns, out totalWicketLost);

        // Formats as runs-wickets, for example "0-0".
        return string.Format("{0}-{1}", totalRuns, totalWicketLost);
    }

    public int GetRunsToWin(int currentOver, int currentBall)
    {
        int runS1, runS2;
        int tempWicketLost;

        // The first innings is read through the whole of currentOver by passing int.MaxValue as
        // the ball. The second innings up to the current ball is then subtracted from it.
        GetMainScore(0, currentOver, int.MaxValue, out runS1, out tempWicketLost);

        GetMainScore(1, currentOver, currentBall, out runS2, out tempWicketLost);

        return runS1 - runS2;
    }

    /// <summary>
    /// Always allowed when the tutorial allows squad editing. Otherwise it fetches the normal
    /// fixture and refuses while any match is locked and not ended. The callback runs when the
    /// fetch completes, not during this call.
    /// </summary>
    public void CanModifySquadData(UnityAction<bool> callback)
    {
        if(TutorialManager.Instance.AlwaysAllowEditSquad)
        {
            callback(true);
            return;
        }

        GetFixture(false, (bool isShowTutorial, FixtureData fixtureData) =>
        {
            foreach (MatchData one in fixtureData.MyFixture)
            {
                if (one.MatchLocked && one.MatchEnded == false)
                {
                    callback(false);
                    return;
                }
            }
            callback(true);
        });
    }

    void OnApplicationPause(bool isPaused)
    {
        // Returning from pause forces a fixture check once any running load is done. The pause
        // state is passed to the fixture handler either way.
        if (isPaused == false)
        {
            StartCoroutine(ForceCheckFixturesRoutine());
        }

        fixtureHandler.OnApplicationPause(isPaused);
    }

    IEnumerator ForceCheckFixturesRoutine()
    {
        yield return new WaitWhile(() => isBusy);

        // A zero delay makes the next Update call CheckFixtures, under Update's usual guards.
        CheckForLiveMatchDelay = 0.0f;
    }

    #endregion
    /// <summary>
    /// Placeholder tokens that AddParam stores as parameter keys. GetCommentary replaces them word
    /// for word in the localised commentary text.
    /// </summary>
    public const string actorKey = "{actor}";
    public const string outMakerKey = "{outMaker}";
    public const string bowlerKey = "{bowler}";
    public const string playerInKey = "{playerIn}";
    public const string replacementKey = "{replacement}";
    public const string scoreKey = "{score}";
    public const string clubKey = "{club}";
    public const string achievedKey = "{achieved}";
    public const string thirtyKey = "{thirty}";
    public const string fiftyKey = "{fifty}";
    public const string centuryKey = "{century}";

    /// <summary>
    /// Maps an ID seen during the tutorial to the one used for lookups. Away player and away club
    /// IDs stay unchanged. A home player becomes the user's squad player who holds the same line-up
    /// slot. Any other ID becomes the home club's ID.
    /// </summary>
    private Guid ReplaceTutorialID(TeamData homeTeam, TeamData awayTeam, Guid id)
    {
        var homeSquad = homeTeam.Squad;
        var awaySquad = awayTeam.Squad;
        var userSquad = UserManager.Instance.SquadData;
        if (awaySquad.Players.Exists(delegate (PlayerData player)
        {
            return (player.ID == id);
        }) || id == awayTeam.Club.ID)
        {
            //match found in real away player's player id
            return id;
        }
        foreach (PlayerData homePlayer in homeSquad.Players)
        {
            if (homePlayer.ID == id)
            {
                  UnitLineUp lineup = homeSquad.GetLineUp(id);
                  PlayerData realPlayer = userSquad.GetPlayerFromLineUp(lineup);
                  return realPlayer.ID;
             }
        }
        return homeTeam.Club.ID;//no matched id found club Id is used instead
    }

    /// <summary>
    /// Confirms the finished live match with the server. On success it replaces the user's squad
    /// and club data from the response, refreshes the club tier badges if their manager exists, and
    /// updates in-app items and achievements. The response is logged even on failure, when nothing
    /// else changes.
    /// </summary>
    public void CompleteLiveMatch()
    {
        NetworkController.Instance.ConfirmLiveMatch(delegate (bool success, JObject data)
        {
            Debug.Log(data);
            if (!success)
            {
                return;
            }
            UserManager.Instance.SquadData = NetworkResponseHelper.GetData<SquadData>(NetworkKeys.squadData, data);
            UserManager.Instance.ClubData = NetworkResponseHelper.GetData<ClubData>(NetworkKeys.clubData, data);
            if(ClubFameBadgeManager.Instance != null)
            {
                ClubFameBadgeManager.Instance.RefreshAllDisplayedClubTier();
            }

            UserManager.Instance.UpdateInAppItemsAmount(data, true);
            AchievementManager.Instance.UpdateAchievements(data);
        });
    }

    /// <summary>
    /// Passes the next-match time check on to the fixture handler.
    /// </summary>
    public bool TryVerifyNextMatchSchedule(DateTime homeDateNextMatchTimeUTC)
    {
        return fixtureHandler.TryVerifyNextMatchSchedule(homeDateNextMatchTimeUTC);
    }

    public void RefreshClubInfoDataInCachedFixture(ClubInfoData clubInfoData)
    {
        // Passes the club info to the fixture handler's cached fixture, with the extra flag always
        // set to true.
        fixtureHandler.RefreshClubInfoDataInCachedFixture(clubInfoData, true);
    }
}
