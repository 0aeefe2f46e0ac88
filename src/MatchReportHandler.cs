/*
 * Caches match reports and rewards fetched from the backend in a save file under the app's
 * persistent data folder, and hands them to callers through callbacks. Initialize must run first:
 * it builds the file paths, loads the file, then drops entries tied to another league or that fail
 * validation. GetMatchReport answers from the cache when it can. Otherwise it queues the callback
 * per match ID, so concurrent requests for one match share a single network call. On the response
 * it caches a valid pair, writes the file and invokes every queued callback. Dispose empties the
 * pending queue and the in-memory data.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;

public class MatchReportHandler
{
    /// <summary>
    /// Paths are built as persistentDataPath + folderName + fileNameWithFormat, so the slashes here
    /// matter: a base folder X gives X/Fixture/MatchRecord.mhl.
    /// </summary>
    public const string folderName = "/Fixture/";
    public const string fileNameWithFormat = "MatchRecord.mhl";
    public static string folderPath;
    public static string fullFilePath;

    // ===== for system stability =====
    // for AOT
    private List3<UnityAction<bool, MatchReportData, MatchReward>> list3ForAOT;
    // ===== for system stability =====

    private MatchReportSaveData saveData;
    private bool isInitialized;
    private bool isDisposed;
    /// <summary>
    /// Callbacks waiting on an in-flight request, keyed by match ID. An entry exists only from the
    /// first uncached request for a match until its network response arrives.
    /// </summary>
    private Dictionary<Guid, List3<UnityAction<bool, MatchReportData, MatchReward>>> waitingToBeReported;

    public void Initialize()
    {
        folderPath = Application.persistentDataPath + folderName;
        fullFilePath = folderPath + fileNameWithFormat;
        waitingToBeReported = new Dictionary<Guid, List3<UnityAction<bool, MatchReportData, MatchReward>>>();

        // LoadFile must run before the clear steps because they read saveData, which LoadFile
        // assigns on every path.
        LoadFile();
        // The league check runs first; if it wipes the cache, the validity pass has nothing left
        // to scan.
        ClearObsoleteSaveData();
        ClearInvalidSaveData(); // for invalid data from backend / backend has been changed / version change

        isInitialized = true;
    }

    public void Dispose()
    {
        // Queued callbacks are dropped without being invoked, so their callers never receive a
        // response.
        if (waitingToBeReported.Count > 0)
        {
            Debug.LogWarning("MatchReportHandler: disposing while waitingToBeReported count is one or more.");
            waitingToBeReported.Clear();
        }

        saveData.Clear();

        isInitialized = false;
        isDisposed = true;
    }

    private void LoadFile()
    {
        // A missing file just starts an empty cache.
        bool success = SaveHelper.IsFileExist(fullFilePath);
        if (!success)
        {
            saveData = new MatchReportSaveData();
            return;
        }

        // Loaded data is kept only if it is a MatchReportSaveData stamped with the current club's
        // ID. A failed load, a wrong type or another club's file falls through to deleting the
        // file and starting fresh.
        success = SaveHelper.TryLoad(fullFilePath, out object loadedData);
        if (success)
        {
            saveData = loadedData as MatchReportSaveData;
            if (saveData != null && saveData.clubID == Singleton<UserManager>.Instance.ClubData.ID) return;
        }
        Debug.LogWarning("MatchRecordHandler: fail to load saveData. Save file is corrupted or the file structure has been changed or ClubID might be changed. The save file will be deleted.");
        success = SaveHelper.TryDelete(fullFilePath);
        saveData = new MatchReportSaveData();
    }

    private void SaveFile()
    {
        bool success = SaveHelper.TryCheckOrCreateFolder(folderPath);
        // An empty cache deletes the file instead of writing an empty one, so the next LoadFile
        // finds no file and starts empty.
        if (saveData.IsEmpty)
        {
            bool hasFile = SaveHelper.IsFileExist(fullFilePath);
            if (hasFile)
            {
                success = SaveHelper.TryDelete(fullFilePath);
            }
            return;
        }
        success = SaveHelper.TrySave(folderPath, fullFilePath, saveData);
    }

    private void ClearInvalidSaveData()
    {
        // Keys are collected first and removed afterwards, because removing from a Dictionary
        // while enumerating it throws. The file is rewritten only when at least one entry was
        // removed.
        List<Guid> failKeys = null;
        foreach (var kvPair in saveData.matchReportsAndRewards)
        {
            var id = kvPair.Key;
            var reportAndReward = kvPair.Value;

            bool isDataValid = reportAndReward.IsDataValid();
            if (isDataValid) continue;

            failKeys ??= new List<Guid>();
            failKeys.Add(id);
        }
        if (failKeys == null) return;

        for (int i = 0; i < failKeys.Count; i++)
        {
            saveData.Remove(failKeys[i]);
        }
        SaveFile();
    }

    private void ClearObsoleteSaveData()
    {
        var clubData = Singleton<UserManager>.Instance.ClubData;
        // With no league in the club data, the cache is wiped only if it was tied to a league; a
        // cache whose league ID is empty is left alone.
        if (clubData.Competitives == null || !clubData.Competitives.ContainsKey(CompetitiveType.League))
        {
            if (saveData.leagueCompetitiveID != Guid.Empty)
            {
                saveData.Clear();
                SaveFile();
            }
            return;
        }
        var leagueID = clubData.Competitives[CompetitiveType.League];
        // Any league mismatch clears the cache and saves it, including an empty cache whose league
        // ID is still empty. SaveFile then deletes the file, since the data is empty.
        if (leagueID == saveData.leagueCompetitiveID) return;

        saveData.Clear();
        SaveFile();
    }

    public void GetMatchReport(Guid matchID, UnityAction<bool, MatchReportData, MatchReward> callback)
    {
        // The league is re-checked on every request, so after a league change old reports are
        // discarded before the lookup.
        ClearObsoleteSaveData();

        bool exist = saveData.matchReportsAndRewards.TryGetValue(matchID, out ReportAndReward cachedData);
        if (exist)
        {
            // A cache hit reports success as true and returns at once, without touching the queue.
            callback.Invoke(exist, cachedData.matchReport, cachedData.matchReward);
            return;
        }

        // ===== for system stability =====
        exist = waitingToBeReported.TryGetValue(matchID, out List3<UnityAction<bool, MatchReportData, MatchReward>> calls);
        // The callback is appended before the existence check, so it either joins an existing
        // queue or starts a new one.
        calls.Add(callback);
        // ===== for system stability =====

        if (exist)
        {
            // A request for this match is already in flight, so the updated list is stored back
            // and no second network call is made.
            waitingToBeReported[matchID] = calls;
            return;
        }
        waitingToBeReported.Add(matchID, calls);

        NetworkController.Instance.GetMatchReport(matchID, Singleton<UserManager>.Instance.ClubData.ID, (success, data) =>
        {
            Debug.Log(data);

            exist = waitingToBeReported.TryGetValue(matchID, out calls);

            bool foundReport = NetworkResponseHelper.TryGetData<MatchReportData>(NetworkKeys.matchReportData, data, out var report, HowToDeserialize.DeserializeObject);
            bool foundReward = NetworkResponseHelper.TryGetData<MatchReward>(NetworkKeys.matchRewardData, data, out var reward, HowToDeserialize.DeserializeObject);
            // A missing flag leaves newMatchState false.
            bool foundNewMatchState = NetworkResponseHelper.TryGetData<bool>(NetworkKeys.isNewMatchReport, data, out bool newMatchState, HowToDeserialize.Value);
            if (!foundNewMatchState)
            {
                Debug.LogWarning("MatchReportHandler: unable to get isNewMatchReport from backend response. The default value will always be false.");
            }
            // Only a complete, valid pair is cached. The callbacks below still receive whatever
            // was parsed, which may be null.
            if (!foundReport || !foundReward || report == null || reward == null || !report.IsDataValid() || !reward.IsDataValid())
            {
                Debug.LogWarning("MatchReportHandler: matchReport or matchReward from backend is null or invalid. Thus, it will not be cached.");
            }
            else
            {
                report.isNewMatchReport = newMatchState;
                // Caching happens before the callbacks run, so a callback that requests the same
                // match again is answered from the cache.
                saveData.Add(matchID, report, reward);
                SaveFile();
            }
            for (int i = 0; i < calls.Count; i++)
            {
                // Callbacks get the network success flag, not whether the data was valid or
                // cached.
                calls.Get(i).Invoke(success, report, reward);
                // The queue entry is re-read after each callback, so callbacks added for this
                // match while the loop runs are also reached.
                waitingToBeReported.TryGetValue(matchID, out calls);
            }
            // After removal, a later request for this match starts a new network call unless the
            // pair was cached.
            waitingToBeReported.Remove(matchID);

            // ===== Refresh Fixture Badge ======
            if (report == null) return;

            // The badge refresh needs both teams' club data and is skipped when no report was
            // parsed.
            var homeClubInfoData = report.homeTeam.Club.GetClubInfoData();
            var awayClubInfoData = report.awayTeam.Club.GetClubInfoData();
            Singleton<MatchDataManager>.Instance.RefreshClubInfoDataInCachedFixture(homeClubInfoData);
            Singleton<MatchDataManager>.Instance.RefreshClubInfoDataInCachedFixture(awayClubInfoData);
            // ===== Refresh Fixture Badge ======
        });
    }
}
