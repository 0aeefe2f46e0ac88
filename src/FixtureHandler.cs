/*
 * Keeps a saved copy of the user's league fixtures (three match lists) in step with the backend
 * and answers queued fixture requests from that copy. Initialize loads the save file and runs a
 * first check. After that, Update acts on flags raised by a timer coroutine, by
 * TryVerifyNextMatchSchedule or by backend replies: it either fetches the whole fixture again or
 * asks only for ended matches whose results are missing. Those matches are grouped by match ID
 * with their list positions, so one request covers an ID found in several lists, and each reply
 * writes back by position. After each refresh the next check is timed to the soonest pending
 * match, and queued callbacks get the cached lists once IsLoading turns false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class FixtureHandler
{
    /// <summary>
    /// Picks which cached list a WaitForUpdateMatch index points into; the reply handler maps only
    /// the three named values to a list.
    /// </summary>
    public enum FixtureListType
    {
        /// <summary>None or mistake.</summary>
        None,
        MyFixture,
        FriendFixture,
        LeagueFixture,
    }
    /// <summary>
    /// Records why a match was queued for the backend; IsRequiredToReGetFixtures acts only on
    /// MatchEnded.
    /// </summary>
    public enum MatchDataResultType
    {
        /// <summary>None or mistake.</summary>
        None,
        /// <summary>We may or may not know it already but this match is just ended so the result is needed.</summary>
        MatchEnded,
    }
    /// <summary>
    /// One place where a match that needs backend data sits in the cache: the list and the index
    /// within it. The same match ID can appear in several lists, so one ID can map to several of
    /// these.
    /// </summary>
    public struct WaitForUpdateMatch
    {
        public FixtureListType fixtureType;
        public int index;
        public MatchDataResultType resultType;
    }

    public const bool useCacheFixture = true;
    public const string folderName = "/Fixture/";
    public const string fileNameWithFormat = "Fixture.fhl";

    /// <summary>
    /// Set by Initialize from Application.persistentDataPath; folderPath ends in /Fixture/ and
    /// fullFilePath adds Fixture.fhl to it.
    /// </summary>
    public static string folderPath;
    public static string fullFilePath;

    /// <summary>
    /// True from sending a request until its reply is handled; while set, Update starts neither a
    /// check nor a full fetch.
    /// </summary>
    private bool isBusyRequestBackend;
    /// <summary>
    /// Raised by TryVerifyNextMatchSchedule or by a match data reply that still lacks a result;
    /// Update consumes it through ClearSaveDataAndGetNewFixture.
    /// </summary>
    private bool isNeededToClearSaveAndReGetFixture;
    /// <summary>
    /// Raised when a scheduled check time has passed, by the coroutine, by OnApplicationPause or by
    /// CalculateNextRefreshTime; Update consumes it through CheckFixturesUpdate.
    /// </summary>
    private bool isNeededToCheckFixtureUpdate;
    /// <summary>
    /// True only after a check or reply has left the cache complete; a request sets it false until
    /// its reply is processed.
    /// </summary>
    private bool isFixtureUpToDate;
    private bool isDisposed;
    /// <summary>
    /// MatchData.CurrentTime taken at the last full fetch; matches that ended at or before it are
    /// not treated as still awaiting a result.
    /// </summary>
    private DateTime? lastGetFixtureMatchDataCurrentTime;
    private List3<WaitForUpdateMatch> list3ForAOT;
    /// <summary>
    /// Cached fixture that is written to fullFilePath, tagged with the user ID and the league
    /// competitive ID it was fetched for.
    /// </summary>
    private FixtureSaveData leagueSaveData;
    /// <summary>
    /// Absolute time at which the running timer coroutine fires; OnApplicationPause uses it to
    /// restart the wait after a resume.
    /// </summary>
    private DateTime? timeToCheckForUpdate;
    private Coroutine checkForUpdateCoroutine;

    /// <summary>Local queue of league fixture requests.</summary>
    private Queue<UnityAction<bool, FixtureData>> fixtureRequestQueue;
    /// <summary>Each List of WaitForUpdateMatch has at least one elem.</summary>
    private Dictionary<Guid, List3<WaitForUpdateMatch>> waitForUpdateMatchesFromBackend;

    private MatchDataManager matchDataManager;
    private bool isInitialized;

    /// <summary>
    /// Touches no files; nothing runs until Initialize, because Update and IsLoading both test
    /// isInitialized.
    /// </summary>
    public FixtureHandler(MatchDataManager matchDataManager)
    {
        this.matchDataManager = matchDataManager;
        waitForUpdateMatchesFromBackend = new Dictionary<Guid, List3<WaitForUpdateMatch>>();
        fixtureRequestQueue = new Queue<UnityAction<bool, FixtureData>>();
    }

    /// <summary>
    /// Any one of these conditions means the cache may be stale or incomplete, so
    /// ReportRequestFixtureQueue keeps callbacks queued until every one has cleared.
    /// </summary>
    private bool IsLoading
    {
        get
        {
            if (!isInitialized
                || isDisposed
                || isBusyRequestBackend
                || !isFixtureUpToDate
                || isNeededToClearSaveAndReGetFixture
                || isNeededToCheckFixtureUpdate)
            {
                return true;
            }
            return false;
        }
    }

    public void Initialize()
    {
        // Paths must be set before LoadFile, which reads fullFilePath, and before any SaveFile.
        folderPath = Application.persistentDataPath + folderName;
        fullFilePath = folderPath + fileNameWithFormat;

        LoadFile();
        // May already send a backend request; isInitialized is set afterwards, but IsLoading stays
        // true through isBusyRequestBackend either way.
        CheckFixturesUpdate();

        isInitialized = true;
    }

    public void Dispose()
    {
        // Set first so that backend reply callbacks still pending return at once without touching
        // the cleared state.
        isDisposed = true;

        if (isBusyRequestBackend)
        {
            Debug.LogWarning("FixtureHandler: Dispose() is called while waiting for response from backend.");
        }
        isBusyRequestBackend = false;

        isNeededToClearSaveAndReGetFixture = false;
        isNeededToCheckFixtureUpdate = false;
        isFixtureUpToDate = false;

        // Only the in-memory cache is cleared; nothing here calls SaveFile, so the file on disk
        // keeps its contents.
        leagueSaveData.Clear();
        ClearCheckForUpdateCoroutine();

        if (fixtureRequestQueue.Count > 0)
        {
            Debug.LogWarning("FixtureHandler: Dispose() is called while fixture request queue is remaining.");
        }

        lastGetFixtureMatchDataCurrentTime = null;
        // Queued callbacks are dropped without ever being invoked.
        fixtureRequestQueue.Clear();
        waitForUpdateMatchesFromBackend.Clear();
        matchDataManager = null;
        isInitialized = false;
    }

    /// <summary>
    /// On resume the wait restarts from the stored absolute due time. Example: if a check was due
    /// 30 s after scheduling and the app resumes 50 s after scheduling, the span is −20 s and the
    /// flag is raised for Update; resuming at 10 s instead starts a new 20 s wait.
    /// </summary>
    public void OnApplicationPause(bool isPaused)
    {
        if (isPaused || isDisposed)
        {
            return;
        }

        // No due time means no timer is running and there is nothing to reschedule.
        if (!timeToCheckForUpdate.HasValue)
        {
            return;
        }
        matchDataManager.StopCoroutine(checkForUpdateCoroutine);
        checkForUpdateCoroutine = null;

        var timeLeftSpan = timeToCheckForUpdate.Value - DateTime.Now;
        if (timeLeftSpan.TotalSeconds <= 0)
        {
            isNeededToCheckFixtureUpdate = true;
        }
        else
        {
            checkForUpdateCoroutine = matchDataManager.StartCoroutine(CheckForUpdateCoroutine(timeLeftSpan));
        }
    }

    /// <summary>
    /// In season means the user's club has a League entry; a null Competitives map counts as out of
    /// season.
    /// </summary>
    private bool IsUserDuringSeason()
    {
        ClubData userClubData = Singleton<UserManager>.Instance.ClubData;
        if (userClubData.Competitives != null 
            && userClubData.Competitives.ContainsKey(CompetitiveType.League))
        {
            return true;
        }
        return false;
    }

    #region SaveFile methods
    /// <summary>
    /// A missing file gives an empty cache. A file that fails to load, holds another type or
    /// belongs to another user ID is deleted and replaced by an empty cache.
    /// </summary>
    private void LoadFile()
    {
        bool isFileExist = SaveHelper.IsFileExist(fullFilePath);
        if (!isFileExist)
        {
            leagueSaveData = new FixtureSaveData();
            return;
        }

        object obj;
        bool success = SaveHelper.TryLoad(fullFilePath, out obj);
        if (success)
        {
            leagueSaveData = obj as FixtureSaveData;
            if (leagueSaveData != null
                && leagueSaveData.userID == Singleton<UserManager>.Instance.UserData.ID)
            {
                return;
            }
        }

        Debug.LogWarning($"FixtureHandler: fail to load saveData. Save file is corrupted "
            + "or the file structure has been changed or userID might be changed. The save file will be deleted.");
        success = SaveHelper.TryDelete(fullFilePath);
        leagueSaveData = new FixtureSaveData();
    }
    /// <summary>
    /// An empty cache is stored as no file at all: an existing file is deleted instead of written,
    /// and LoadFile then recreates the empty cache.
    /// </summary>
    private void SaveFile()
    {
        bool success = SaveHelper.TryCheckOrCreateFolder(folderPath);

        if (leagueSaveData.IsEmpty)
        {
            bool isFileExist = SaveHelper.IsFileExist(fullFilePath);
            if (isFileExist)
            {
                success = SaveHelper.TryDelete(fullFilePath);
            }
            return;
        }

        success = SaveHelper.TrySave(folderPath, fullFilePath, leagueSaveData);
    }
    #endregion

    /// <summary>
    /// Works through the cases in order. No cached league while in season leads to a full fetch,
    /// and none while out of season means up to date. A cached league after the season ended is
    /// cleared and its file deleted. A cached league that differs from the current one is fetched
    /// again. Otherwise, ended matches that lack results are collected and requested.
    /// </summary>
    private void CheckFixturesUpdate()
    {
        // Lowered first because CalculateNextRefreshTime, reached further down, may raise it
        // again, and that new request must survive.
        isNeededToCheckFixtureUpdate = false;

        if (leagueSaveData.leagueCompetitiveID == Guid.Empty)
        {
            if (IsUserDuringSeason())
            {
                ClearSaveDataAndGetNewFixture();
            }
            else
            {
                isFixtureUpToDate = true;
                CalculateNextRefreshTime();
            }
            return;
        }

        if (!IsUserDuringSeason())
        {
            leagueSaveData.Clear();
            SaveFile();
            isFixtureUpToDate = true;
            CalculateNextRefreshTime();
            return;
        }

        // The League key is known to exist here, because IsUserDuringSeason returned true just
        // above.
        if (leagueSaveData.leagueCompetitiveID 
            != Singleton<UserManager>.Instance.ClubData.Competitives[CompetitiveType.League])
        {
            ClearSaveDataAndGetNewFixture();
            return;
        }

        // A match shared by several lists is queued once per position, all under its single ID.
        CheckEachFixtureUpdate(leagueSaveData.myFixture, FixtureListType.MyFixture);
        CheckEachFixtureUpdate(leagueSaveData.friendFixture, FixtureListType.FriendFixture);
        CheckEachFixtureUpdate(leagueSaveData.leagueFixture, FixtureListType.LeagueFixture);

        // With nothing to request the cache is complete, so only the next timer is needed.
        if (waitForUpdateMatchesFromBackend.Count == 0)
        {
            isFixtureUpToDate = true;
            CalculateNextRefreshTime();
        }
        else
        {
            SendMatchDataRequestToBackend();
        }
    }
    /// <summary>
    /// The recorded indices are positions at this moment; the reply handler writes back by index,
    /// so the lists must keep their order and size until the reply arrives.
    /// </summary>
    private void CheckEachFixtureUpdate(List<MatchData> fixture, FixtureListType fixtureListtype)
    {
        int commonFixtureCount = fixture.Count;
        for (int i = 0; i < commonFixtureCount; i++)
        {
            MatchData matchData = fixture[i];
            bool isMatchDataUpToDate = IsMatchDataUpToDate(ref matchData, out var resultType);
            if (isMatchDataUpToDate)
            {
                continue;
            }
            AddToWaitForUpdateFromBackEnd(matchData.ID, i, fixtureListtype, resultType);
        }
    }
    /// <summary>
    /// Creates the list on the first sight of an ID, which is why every stored list has at least
    /// one entry.
    /// </summary>
    private void AddToWaitForUpdateFromBackEnd(Guid matchID, int index, FixtureListType fixtureType, MatchDataResultType resultType)
    {
        WaitForUpdateMatch match = new WaitForUpdateMatch { index = index, fixtureType = fixtureType, resultType = resultType };

        bool isPreviouslyContains = waitForUpdateMatchesFromBackend.TryGetValue(matchID, out List3<WaitForUpdateMatch> waitingMatchList);
        if (!isPreviouslyContains)
        {
            waitingMatchList = new List3<WaitForUpdateMatch>();
            waitingMatchList.Add(match);
            waitForUpdateMatchesFromBackend.Add(matchID, waitingMatchList);
        }
        else
        {
            waitingMatchList.Add(match);
            // Writing the list back after Add keeps the stored entry current even if List3<T> is a
            // value type, where Add would change only the local copy.
            waitForUpdateMatchesFromBackend[matchID] = waitingMatchList;
        }
    }
    /// <summary>
    /// Three cases: not ended is a schedule and needs nothing; ended with a result is final; ended
    /// without a result needs the backend and reports MatchEnded.
    /// </summary>
    private bool IsMatchDataUpToDate(ref MatchData matchData, out MatchDataResultType resultType)
    {
        resultType = MatchDataResultType.None;

        if (!matchData.MatchEnded)
        {
            return true; //Match schedule
        }

        if (matchData.MatchDone)
        {
            return true; //Match result.
        }

        //MatchData seems to have no result while it has eneded. This match result should be updated from backend.
        resultType = MatchDataResultType.MatchEnded;
        return false;
    }

    /// <summary>
    /// The due time is cleared together with the handle; the coroutine clears both itself when it
    /// finishes.
    /// </summary>
    private void ClearCheckForUpdateCoroutine()
    {
        if (checkForUpdateCoroutine == null)
        {
            return;
        }
        matchDataManager.StopCoroutine(checkForUpdateCoroutine);
        checkForUpdateCoroutine = null;
        timeToCheckForUpdate = null;
    }
    /// <summary>
    /// Stops the timer, lowers the flag and empties the cache, whose SaveFile then deletes the
    /// file. It requests a new fixture only while the user is in season.
    /// </summary>
    private void ClearSaveDataAndGetNewFixture()
    {
        ClearCheckForUpdateCoroutine();
        isNeededToClearSaveAndReGetFixture = false;
        leagueSaveData.Clear();
        SaveFile();
        if (!IsUserDuringSeason())
        {
            Debug.LogWarning("FixtureHandler: trying to ClearSaveDataAndGetNewFixture() when it is not during season? This should happen only if user is changed.");
            return;
        }
        SendFixtureRequestToBackend();
    }

    /// <summary>
    /// Appends rather than replaces, so the destination is expected to be empty, as it is after the
    /// cache has been cleared.
    /// </summary>
    private void CopyMatchDataList(List<MatchData> from, List<MatchData> to)
    {
        int fromCount = from.Count;
        for (int i = 0; i < fromCount; i++)
        {
            to.Add(from[i]);
        }
    }

    /// <summary>
    /// With no full fetch since startup, for example after loading from file, this is always false,
    /// so such matches count as still pending. Example: a match that ended 5 minutes before the
    /// last fetch's time counts as covered by that fetch.
    /// </summary>
    private bool IsMatchEndedTimeBehindLastGetFixtureTime(ref MatchData matchData)
    {
        if (!lastGetFixtureMatchDataCurrentTime.HasValue)
        {
            return false;
        }

        return matchData.EndTime <= lastGetFixtureMatchDataCurrentTime.Value;
    }
    /// <summary>
    /// Returns the first entry in list order that is neither finished with a result nor covered by
    /// the last fetch, not the smallest across the list. For leagueFixture the fetch handler sorts
    /// by RemainingLiveTime, so there the first entry is also the soonest.
    /// </summary>
    private bool TryToFindClosestTimeUntilMatchDataToUpdate(List<MatchData> list, out TimeSpan timeSpan)
    {
        timeSpan = TimeSpan.Zero;
        int listCount = list.Count;
        for (int i = 0; i < listCount; i++)
        {
            MatchData matchData = list[i];
            if (matchData.MatchEnded && matchData.MatchDone
                || IsMatchEndedTimeBehindLastGetFixtureTime(ref matchData))
            {
                continue;
            }
            timeSpan = matchData.RemainingLiveTime;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Keeps the smaller of the running value and this list's candidate. Example: 40 min from
    /// myFixture, 15 min from friendFixture and none from leagueFixture leave 15 min.
    /// </summary>
    private void FindClosestTimeUntilMatchToUpdate(ref TimeSpan? closestTimeUntil, List<MatchData> list)
    {
        bool success = TryToFindClosestTimeUntilMatchDataToUpdate(list, out TimeSpan foundTimeUntil);
        if (success)
        {
            if (!closestTimeUntil.HasValue
                || closestTimeUntil.Value > foundTimeUntil)
            {
                closestTimeUntil = foundTimeUntil;
            }
        }
    }
    /// <summary>
    /// The count down time is adjusted when the fixture being loaded.
    /// </summary>
    private void CalculateNextRefreshTime()
    {
        // Stops any running timer so that at most one coroutine ever counts down.
        ClearCheckForUpdateCoroutine();
        TimeSpan? closestTimeToUpdate = new TimeSpan?();
        FindClosestTimeUntilMatchToUpdate(ref closestTimeToUpdate, leagueSaveData.myFixture);
        FindClosestTimeUntilMatchToUpdate(ref closestTimeToUpdate, leagueSaveData.friendFixture);
        FindClosestTimeUntilMatchToUpdate(ref closestTimeToUpdate, leagueSaveData.leagueFixture);

        if (!closestTimeToUpdate.HasValue)
        {//All of the matchData returned from the backend might be just schedules which means they are ready.
            return;
        }

        // Raising the check flag makes the next Update call run CheckFixturesUpdate, which queues
        // the overdue match for a result request instead of waiting on a timer.
        if (closestTimeToUpdate.Value.TotalSeconds <= 0)
        {//Sometimes, time is behind, this is because matchData has already ended and the result is not available yet.
            isFixtureUpToDate = false;
            isNeededToCheckFixtureUpdate = true;
            return;
        }

        Debug.Log("FixtureHandler: Now, cache fixture is up to date, " 
            + "will check for fixture update again at " 
            + DateTime.Now.Add(closestTimeToUpdate.Value));
        checkForUpdateCoroutine = matchDataManager.StartCoroutine(
            CheckForUpdateCoroutine(closestTimeToUpdate.Value)
        );
    }

    /// <summary>
    /// Stores the absolute due time before waiting so OnApplicationPause can restart the wait. The
    /// work itself is left to Update through the flags raised at the end.
    /// </summary>
    private IEnumerator CheckForUpdateCoroutine(TimeSpan timeUntil)
    {
        timeToCheckForUpdate = DateTime.Now.Add(timeUntil);
        float waitForSeconds = (float)timeUntil.TotalSeconds;
        yield return new UnityEngine.WaitForSeconds(waitForSeconds);
        //WaitForSeconds may be interrupt at this point.

        checkForUpdateCoroutine = null;
        timeToCheckForUpdate = null;
        isFixtureUpToDate = false;
        isNeededToCheckFixtureUpdate = true;
    }

    /// <summary>
    /// Full fetch. The success argument of the reply is not read, and the reply is ignored after
    /// Dispose.
    /// </summary>
    private void SendFixtureRequestToBackend()
    {
        isFixtureUpToDate = false;
        isBusyRequestBackend = true;

        Debug.Log("FixtureHandler: GetFixture() from backend");
        NetworkController.Instance.GetFixture(false, (success, data) => 
        {//There is no failure at the moment.
            if (isDisposed)
            {//It may be ended in the scene in the meantime waiting for response.
                return;
            }

            Debug.Log(data);

            isBusyRequestBackend = false;
            FixtureData fixtureData = data.ToObject<FixtureData>();

            // Normally empty, since ClearSaveDataAndGetNewFixture cleared it; clearing again keeps
            // the copies below from appending to old entries.
            if (!leagueSaveData.IsEmpty)
            {
                Debug.LogWarning("FixtureHandler: leagueSaveData is not empty while receiving a fixture from backend.");
                leagueSaveData.Clear();
            }
            // Tags the cache with the current League ID, which CheckFixturesUpdate later compares
            // to decide whether the cache still belongs to this league.
            bool isGetSuccess = Singleton<UserManager>.Instance.ClubData.Competitives.TryGetValue(CompetitiveType.League, 
                out leagueSaveData.leagueCompetitiveID);
            // Orders by remaining time in whole seconds, truncated to int. Example: 90.7 s against
            // 30 s gives 60, so the first match sorts earlier; differences under one second
            // compare as equal.
            fixtureData.LeagueFixture.Sort((MatchData a, MatchData b) =>
            {
                return (int)a.RemainingLiveTime.Subtract(b.RemainingLiveTime).TotalSeconds;
            });
            CopyMatchDataList(fixtureData.MyFixture, leagueSaveData.myFixture);
            CopyMatchDataList(fixtureData.FriendFixture, leagueSaveData.friendFixture);
            CopyMatchDataList(fixtureData.LeagueFixture, leagueSaveData.leagueFixture);

            SaveFile();
            isFixtureUpToDate = true;
            // Matches that ended before this time are treated as already covered by this fetch in
            // later checks and timers.
            lastGetFixtureMatchDataCurrentTime = MatchData.CurrentTime;
            CalculateNextRefreshTime();
            // Delivers queued callbacks, but only if IsLoading is now false.
            ReportRequestFixtureQueue();
        });
    }
    /// <summary>
    /// Asks for only the queued match IDs and writes each answer back into every list position
    /// recorded for it.
    /// </summary>
    private void SendMatchDataRequestToBackend()
    {
        isFixtureUpToDate = false;
        isBusyRequestBackend = true;

        List<Guid> matchIDList = new List<Guid>();
        if (waitForUpdateMatchesFromBackend.Count == 0)
        {//This should not happened but to be safe.
            Debug.LogWarning("FixtureHandler: calling SendMatchDataRequestToBackend() but there is nothing to request.");
            isBusyRequestBackend = false;
            return;
        }

        // Dictionary keys are distinct, so each ID is requested once even when it sits in several
        // lists.
        foreach (var kvp in waitForUpdateMatchesFromBackend)
        {//WaitingForMatchIDDict was created so that each matchID is unique.
            Guid matchID = kvp.Key;
            matchIDList.Add(matchID);
        }

        Debug.Log($"FixtureHandler: GetMatchData() from backend matchIDList: {matchIDList}");
        NetworkController.Instance.GetMatchData(matchIDList, (success, data) =>
        {//There is no need to check for the return MatchDataList count.
            if (isDisposed)
            {//It may be ended in the scene in the meantime waiting for response.
                return;
            }

            Debug.Log(data);

            isBusyRequestBackend = false;
            var matchDataFromBackEndList = NetworkResponseHelper.GetData<List<MatchData>>(NetworkKeys.matchDataList, data);

            //Update cache fixture data
            foreach (var item in matchDataFromBackEndList)
            {
                MatchData matchDataFromServer = item;
                // Finds every cached position that was recorded for this ID when it was queued.
                bool isPreviouslyContains = waitForUpdateMatchesFromBackend.TryGetValue(matchDataFromServer.ID, out List3<WaitForUpdateMatch> waitingMatchList);

                for (int i = 0; i < waitingMatchList.Count; i++)
                {
                    WaitForUpdateMatch waitForUpdateMatch = waitingMatchList.Get(i);

                    List<MatchData> targetList = null;
                    switch (waitForUpdateMatch.fixtureType)
                    {
                        case FixtureListType.MyFixture:
                            targetList = leagueSaveData.myFixture;
                            break;
                        case FixtureListType.FriendFixture:
                            targetList = leagueSaveData.friendFixture;
                            break;
                        case FixtureListType.LeagueFixture:
                            targetList = leagueSaveData.leagueFixture;
                            break;
                        default:
                            Debug.LogError("FixtureHandler: unidentified waitForUpdateMatch.fixtureType: "
                                + waitForUpdateMatch.fixtureType);
                            break;
                    }
                    // Overwrites the cached entry at the position recorded when the match was
                    // queued.
                    targetList[waitForUpdateMatch.index] = matchDataFromServer;

                    // This flag is only raised here, never lowered, so a full re-fetch already
                    // requested elsewhere is kept.
                    isNeededToClearSaveAndReGetFixture |= IsRequiredToReGetFixtures(
                        ref matchDataFromServer,
                        waitForUpdateMatch.resultType);
                    // Leaves at once: the remaining waits are dropped, nothing is saved and
                    // isFixtureUpToDate stays false, so the next Update call runs
                    // ClearSaveDataAndGetNewFixture.
                    if (isNeededToClearSaveAndReGetFixture)
                    {
                        waitForUpdateMatchesFromBackend.Clear();
                        return;
                    }
                }
                // Handled IDs are removed; any queued ID that the reply did not include stays in
                // the dictionary.
                waitForUpdateMatchesFromBackend.Remove(matchDataFromServer.ID);
            }

            // Club details from the reply are spread to other cached entries without saving; the
            // single SaveFile below covers them all.
            RefreshClubInfoDataUsingListFromBackend(matchDataFromBackEndList);
            SaveFile();
            isFixtureUpToDate = true;
            CalculateNextRefreshTime();
            ReportRequestFixtureQueue();
        });
    }
    /// <summary>
    /// Collects each distinct club other than the user's own, keeping the first occurrence of each
    /// ID, and refreshes it across the cache without saving.
    /// </summary>
    private void RefreshClubInfoDataUsingListFromBackend(List<MatchData> fromBackEndList)
    {
        Dictionary<Guid, ClubInfoData> guidAndClubInfoDataMap = new Dictionary<Guid, ClubInfoData>();
        Guid userClubID = Singleton<UserManager>.Instance.ClubData.ID;
        foreach (var matchData in fromBackEndList)
        {
            bool containsHomeClub = guidAndClubInfoDataMap.ContainsKey(matchData.HomeClub.ID);
            if (!containsHomeClub)
            {
                if (matchData.HomeClub.ID != userClubID)
                {
                    guidAndClubInfoDataMap.Add(matchData.HomeClub.ID, matchData.HomeClub);
                }
            }
            bool containsAwayClub = guidAndClubInfoDataMap.ContainsKey(matchData.AwayClub.ID);
            if (!containsAwayClub)
            {
                if (matchData.AwayClub.ID != userClubID)
                {
                    guidAndClubInfoDataMap.Add(matchData.AwayClub.ID, matchData.AwayClub);
                }
            }
        }

        foreach (var clubInfoDataItem in guidAndClubInfoDataMap)
        {
            RefreshClubInfoDataInCachedFixture(clubInfoDataItem.Value, allowToSave: false);
        }
        guidAndClubInfoDataMap.Clear();
    }
    /// <summary>
    /// For MatchEnded, a full fetch is needed when the server still has no result and the match
    /// ended after the last full fetch, or when no full fetch is recorded. Example: an ended match
    /// with no result and no fetch since startup returns true.
    /// </summary>
    private bool IsRequiredToReGetFixtures(ref MatchData matchDataFromServer, MatchDataResultType resultType)
    {
        switch (resultType)
        {
            case MatchDataResultType.MatchEnded:
                if (!matchDataFromServer.MatchDone
                    && !IsMatchEndedTimeBehindLastGetFixtureTime(ref matchDataFromServer))
                {
                    Debug.LogWarning("FixtureHandler: result match ended data from backend does not have WinningTeam? "
                        + "The backend may forget to reschedule some matches during the server close time.");
                    return true;
                }
                break;
            default:
                Debug.LogError($"FixtureHandler: unidentified MatchDataResultType: {resultType}");
                break;
        }
        return false;
    }

    /// <summary>
    /// Each callback gets a new FixtureData whose lists are the cached List instances themselves,
    /// so later cache changes show through them. The first argument is false here, while the
    /// tutorial path passes true.
    /// </summary>
    private void ReportRequestFixtureQueue()
    {
        if (IsLoading)
        {
            return;
        }

        while (fixtureRequestQueue.Count > 0)
        {
            UnityAction<bool, FixtureData> callback = fixtureRequestQueue.Dequeue();
            FixtureData newFixtureData = new FixtureData
            {
                MyFixture = leagueSaveData.myFixture,
                FriendFixture = leagueSaveData.friendFixture,
                LeagueFixture = leagueSaveData.leagueFixture,
            };
            callback.Invoke(false, newFixtureData);
        }
    }

    /// <returns>Return false if this check is not required.</returns>
    public bool TryVerifyNextMatchSchedule(DateTime homeDataNextMatchTimeUTC)
    {
        // A next match whose Time is default means there is nothing to compare against, so no
        // check is made.
        MatchData matchSchedule = Singleton<MatchDataManager>.Instance.NextMatch;
        if (matchSchedule.Time == default)
        {
            return false;
        }
        // A mismatch beyond seconds between the home data and the known next match raises the full
        // fetch flag, which Update handles.
        bool isSimilar = homeDataNextMatchTimeUTC.EqualsUpToSeconds(matchSchedule.Time);
        if (isSimilar)
        {
            return false;
        }
        //Some matches are probably being removed from the fixture schedule on the backend.
        //This can happen when the schedules in the fixture during the server close are being rescheduled but in producion server it does not guarantee.
        isNeededToClearSaveAndReGetFixture = true;
        return true;
    }

    /// <summary>
    /// allowToSave false lets a batch of refreshes share one later SaveFile. The no-change log is
    /// also written when changes were made but saving was not allowed.
    /// </summary>
    public void RefreshClubInfoDataInCachedFixture(ClubInfoData clubInfoData, bool allowToSave = true)
    {
        bool isChanged = false;
        isChanged |= RefreshClubInfoDataInList(clubInfoData, leagueSaveData.leagueFixture);
        isChanged |= RefreshClubInfoDataInList(clubInfoData, leagueSaveData.myFixture);
        isChanged |= RefreshClubInfoDataInList(clubInfoData, leagueSaveData.friendFixture);

        if (!isChanged 
            || !allowToSave)
        {//No data change, no need to save.
            Debug.Log("FixtureHandler: no change in updating cache of ClubInfoData name: "
                + clubInfoData.Name);
            return;
        }

        Debug.Log("FixtureHandler: there is a change in cache of ClubInfoData name: "
            + clubInfoData.Name);
        SaveFile();
    }
    /// <returns>True if the ClubInfoData is changed.</returns>
    private bool RefreshClubInfoDataInList(ClubInfoData clubInfoData, List<MatchData> list)
    {
        bool isChanged = false;

        int listCount = list.Count;
        for (int i = 0; i < listCount; i++)
        {
            bool isThisMatchDataChanged = false;
            MatchData matchData = list[i];
            if (matchData.HomeClub.ID == clubInfoData.ID)
            {
                bool isSimilarEmblemData = matchData.HomeClub.IsSimilarData(ref clubInfoData);
                if (!isSimilarEmblemData)
                {
                    RefreshClubEmblemData(ref matchData.HomeClub, ref clubInfoData);
                    isThisMatchDataChanged = true;
                }
            }
            if (matchData.AwayClub.ID == clubInfoData.ID)
            {
                bool isSimilarEmblemData = matchData.AwayClub.IsSimilarData(ref clubInfoData);
                if (!isSimilarEmblemData)
                {
                    RefreshClubEmblemData(ref matchData.AwayClub, ref clubInfoData);
                    isThisMatchDataChanged = true;
                }
            }

            if (!isThisMatchDataChanged)
            {
                continue;
            }

            isChanged = true;
            list[i] = matchData;
        }
        return isChanged;
    }
    /// <summary>
    /// Copies the name and the emblem fields. The parts array is replaced only when the lengths
    /// differ and is otherwise overwritten element by element; for example, 3 current parts against
    /// 5 newer parts gives a new array of 5.
    /// </summary>
    private void RefreshClubEmblemData(ref ClubInfoData current, ref ClubInfoData newer)
    {
        current.Name = newer.Name;
        ClubEmblemData currentEmblem = current.EmblemData;
        ClubEmblemData newerEmblem = newer.EmblemData;
        currentEmblem.ID = newerEmblem.ID;
        int emblemPartsLength = newerEmblem.EmblemParts.Length;
        if (currentEmblem.EmblemParts.Length != emblemPartsLength)
        {
            currentEmblem.EmblemParts = new string[emblemPartsLength];
        }
        for (int i = 0; i < emblemPartsLength; i++)
        {
            currentEmblem.EmblemParts[i] = newerEmblem.EmblemParts[i];
        }
        currentEmblem.TokenPrice = newerEmblem.TokenPrice;
        currentEmblem.IsPremium = newerEmblem.IsPremium;
        currentEmblem.Owned = newerEmblem.Owned;
        currentEmblem.FameToUnlock = newerEmblem.FameToUnlock;
        currentEmblem.Name = newerEmblem.Name;
    }
    
    /// <summary>
    /// The check runs before the full fetch, and both wait while a request is out. Queued callbacks
    /// are tried on every call, which is how requests from GetFixture get answered.
    /// </summary>
    public void Update()
    {
        if (!isInitialized || isDisposed)
        {
            return;
        }

        if (!isBusyRequestBackend)
        {
            if (isNeededToCheckFixtureUpdate)
            {
                CheckFixturesUpdate();
            }

            if (isNeededToClearSaveAndReGetFixture)
            {
                ClearSaveDataAndGetNewFixture();
            }
        }

        ReportRequestFixtureQueue();
    }

    /// <summary>
    /// The tutorial path skips the cache and the queue and calls back straight from the backend
    /// reply. Every other request is queued until ReportRequestFixtureQueue finds IsLoading false.
    /// </summary>
    public void GetFixture(bool isForTutorial, UnityAction<bool, FixtureData> callback)
    {
        if (isForTutorial)
        {
            NetworkController.Instance.GetFixture(true, (success, data) =>
            {//There is no failure at the moment.
                FixtureData fixtureData = data.ToObject<FixtureData>();

                callback.Invoke(true, fixtureData);
            });
        }
        else
        {//Will send the request to the backend as soon as it is finished loading.
            fixtureRequestQueue.Enqueue(callback);
        }
    }
}
