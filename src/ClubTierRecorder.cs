/*
 * Keeps a per-user record of the highest club tier and last world ranking on disk and shows a
 * popup when either changes. Initialize loads the record, which every other method then
 * dereferences. CheckForClubTierChanged compares the parsed current tier with the recorded one,
 * saves when it rises, and starts a coroutine on ClubFameBadgeManager that waits until UIManager
 * allows an external popup. The same check, once server time passes the recorded calibration date,
 * starts a weekly calibration coroutine. That coroutine asks the backend for new club data,
 * compares rankings around the top-100 boundary, and after any popup stores the next calibration
 * date and the ranking. Popup coroutine handles live in two fields, cleared by the finishing
 * routine or by Dispose.
 */
using System;
using System.Collections;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;

public class ClubTierRecorder
{
    /// <summary>
    /// NoChange suppresses any popup; TierUp and TierInfo come from the tier comparison in
    /// ProcessDataChanged, and the four world-rank values come from GetWorldRankTierChangeType.
    /// </summary>
    public enum TierChangeType
    {
        NoChange,
        TierUp,
        TierInfo,
        WorldRankUp100Entry,
        WorldRankUp100Better,
        StayWorldRank100,
        DropWorldRank100
    }

    /// <summary>
    /// Tells OnSpawnPopupCoroutineFinished which of the two coroutine handles to clear.
    /// </summary>
    public enum PopupDisplayType
    {
        ClubTierUp,
        WeeklyCalibration
    }

    public static string folderName              = "/ClubTier/";
    public static string fileNameWithFormat      = "UserClubTier.cti";
    /// <summary>
    /// Evaluated once during static initialization; folderName begins and ends with a slash, so
    /// plain concatenation yields a valid folder and file path.
    /// </summary>
    public static string folderPath              = Application.persistentDataPath + folderName;
    public static string fullFilePath            = folderPath    + fileNameWithFormat;
    
    private bool   isInitialized = false;
    /// <summary>
    /// True from the start of CheckForWeeklyCalibration until it fails, finds NoChange, or its
    /// popup callback runs; while true, ProcessDataChanged starts no further calibration check, so
    /// repeated calls don't stack backend requests.
    /// </summary>
    private bool   isBusyCheckingCalibration = false;

    private Coroutine displayedPopupCoroutineForCalibration = null;
    private Coroutine displayedPopupCoroutineForTierUp      = null;
    private RecordedClubTier recordedClubTier               = null;


    /// <summary>
    /// Rising to exactly this tier records it but shows no popup, so the next rise from it counts
    /// as TierUp rather than TierInfo.
    /// </summary>
    private int      doNotShowPopupIfTier                          = 1;
    private DayOfWeek dayOfWeekToCalibrateWorldRanking             = DayOfWeek.Monday;
    /// <summary>
    /// Delay before asking the backend again when it reports calibration as not finished.
    /// </summary>
    private float     waitTimeBeforeCheckWeeklyCalibration         = 5f; // in second

    public RecordedClubTier RecordedClubTier
    {
        get
        {
            return recordedClubTier;
        }
    }

    /// <summary>
    /// A non-null handle means the popup coroutine was started and has neither reported back nor
    /// been stopped.
    /// </summary>
    public bool HasCalibratePopupCoroutineRunning
    {
        get
        {
            return displayedPopupCoroutineForCalibration != null;
        }
    }

    public bool HasTierUpPopupCoroutineRunning
    {
        get
        {
            return displayedPopupCoroutineForTierUp != null;
        }
    }

    public void Initialize()
    {   
        LoadFile();
        isInitialized = true;
    }

    /// <summary>
    /// Three outcomes: no file gives a fresh record without touching disk; a readable record for
    /// the current user ID is kept; a failed load, failed cast or other user's record deletes the
    /// file and starts fresh.
    /// </summary>
    private void LoadFile()
    {
        bool hasSavefile = SaveHelper.IsFileExist(fullFilePath);
        if (!hasSavefile)
        {
            Debug.Log("ClubTierRecorder: recordedClubTier data does not exist, starts using a clean data.");
            recordedClubTier               = new RecordedClubTier();
            return;
        }

        object loadedData;
        bool   loadSuccess = SaveHelper.TryLoad(fullFilePath, out loadedData);
        if (loadSuccess)
        {
            Debug.Log("ClubTierRecorder: successfully loaded recordedClubTier from the disk.");
            // The as-cast yields null for any other stored type, which then falls through to the
            // delete below.
            recordedClubTier = loadedData as RecordedClubTier;

            if(recordedClubTier == null)
            {
                Debug.LogWarning("ClubTierRecorder: fail to cast recordedClubTier, the file structure has been changed or it is obsolete.");
            }

            if (recordedClubTier != null && recordedClubTier.userID != UserManager.Instance.UserData.ID)
            {
                Debug.LogWarning("ClubTierRecorder: loaded recordedClubTier data has different userID, the data will not be used.");
            }

            if(recordedClubTier != null && recordedClubTier.userID == UserManager.Instance.UserData.ID)
            {
                
                return;
            }
            
        }

        if (!loadSuccess)
        {
            Debug.LogWarning("ClubTierRecorder: failt to load recordedClubTier, save file might be corrupted");
        }
        
        // The delete result is not checked; the fresh record reaches disk on the next SaveToDisk.
        bool delSuccess = SaveHelper.TryDelete(fullFilePath);
        recordedClubTier = new RecordedClubTier();
    }

    /// <summary>
    /// Stops both pending popup coroutines on ClubFameBadgeManager, which owns them, so no popup
    /// appears after disposal.
    /// </summary>
    public void Dispose()
    {
        if (HasTierUpPopupCoroutineRunning)
        {
            ClubFameBadgeManager.Instance.StopCoroutine(displayedPopupCoroutineForTierUp);
            displayedPopupCoroutineForTierUp = null;
        }

        if (HasCalibratePopupCoroutineRunning)
        {
            ClubFameBadgeManager.Instance.StopCoroutine(displayedPopupCoroutineForCalibration);
            displayedPopupCoroutineForCalibration = null;
        }

        isInitialized = false;
    }

    /// <summary>
    /// Called from the end of SpawnPopupAtProperTimeRoutine once the popup is shown; clearing the
    /// handle lets the Has...Running properties report false again.
    /// </summary>
    internal void OnSpawnPopupCoroutineFinished(PopupDisplayType displayType)
    {
        switch (displayType)
        {
            case PopupDisplayType.ClubTierUp:
                if (!HasTierUpPopupCoroutineRunning)
                {
                    Debug.LogWarning("ClubTierRecorder: coroutine just finished but displayedPopupCoroutineForTierUp is null. This can happen if coroutine is waiting to finish excecuting for too long (Ex. wait for live match or other popups to close).");
                }

                displayedPopupCoroutineForTierUp = null;
                break;
            case PopupDisplayType.WeeklyCalibration:
                if (!HasCalibratePopupCoroutineRunning)
                {
                    Debug.LogWarning("ClubTierRecorder: coroutine just finished but displayedPopupCoroutineForCalibration is null. This can happen if coroutine is waiting to finish excecuting for too long (Ex. wait for live match or other popups to close).");
                }
                displayedPopupCoroutineForCalibration = null;
                break;
            default:
                Debug.LogError("ClubTierRecorder: unsupported PopupDisplayType: " + displayType);
                break;
        }
    }

    /// <summary>
    /// True as soon as server time reaches or passes the stored date, e.g. a stored date one second
    /// in the past gives -1 seconds and returns true.
    /// </summary>
    private bool IsDateTimeForCalibrateWorldRankingReached(DateTime currentTime)
    {
        TimeSpan timeLeft     = recordedClubTier.nextDateToCalibrateRank - currentTime;
        double   timeLeftInSec = timeLeft.TotalSeconds;
        if (timeLeftInSec <= 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each overload reports whether the stored value actually differed, so callers can OR the
    /// results into needToSaveToDisk; the DateTime overload returns nothing because its only caller
    /// saves unconditionally.
    /// </summary>
    private bool SetRecordedData(string clubTier)
    {
        bool needToSaveToDisk = (recordedClubTier.highestClubTier != clubTier);
        recordedClubTier.highestClubTier = clubTier;
        return needToSaveToDisk;
    }

    private bool SetRecordedData(long worldRanking)
    {
        bool needToSaveToDisk = (recordedClubTier.worldRanking != worldRanking);
        recordedClubTier.worldRanking = worldRanking;
        return needToSaveToDisk;
    }

    private void SetRecordedData(DateTime nextDateToCalibrateRank)
    {
        recordedClubTier.nextDateToCalibrateRank = nextDateToCalibrateRank;
    }


    /// <summary>
    /// A ranking of 0 is treated as unranked and never counts as top 100; 1 through 100 do.
    /// </summary>
    private bool IsWorldRankingTop100(long worldRanking)
    {
        bool has = false;

        if(worldRanking == 0)
        {
            return false;
        }

        if (worldRanking <= 100)
        {
            has = true;
        }

        return has;
    }

    /// <summary>
    /// Examples: prev 150, new 80 gives WorldRankUp100Entry; prev 50, new 30 gives
    /// WorldRankUp100Better; prev 30, new 30 or 40 gives StayWorldRank100; prev 30, new 0 or 120
    /// gives DropWorldRank100; prev 0, new 200 gives NoChange.
    /// </summary>
    private TierChangeType GetWorldRankTierChangeType()
    {
        ClubData clubData     = UserManager.Instance.ClubData;
        long     prevRanking  = recordedClubTier.worldRanking;
        long     newRanking   = clubData.WorldRanking;
        TierChangeType toDisplayPopupType = TierChangeType.NoChange;

        if (IsWorldRankingTop100(newRanking))
        {
            if (!IsWorldRankingTop100(prevRanking))
            {
                toDisplayPopupType = TierChangeType.WorldRankUp100Entry;
            }
            else
            {
                if (newRanking < prevRanking)
                {
                    toDisplayPopupType = TierChangeType.WorldRankUp100Better;
                }
                else
                {
                    toDisplayPopupType = TierChangeType.StayWorldRank100;
                }
            }
        }
        else
        {
            if (IsWorldRankingTop100(prevRanking))
            {
                toDisplayPopupType = TierChangeType.DropWorldRank100;
            }
        }
        return toDisplayPopupType;
    }

    private void ProcessDataChanged(out TierChangeType tierChangeType, out bool needToSaveToDisk)
    {
        Debug.Log("ClubTierRecorder: process data changed.");
        
        UserManager      userManager      = UserManager.Instance;
        needToSaveToDisk                  = false;
        ClubData       clubData         = userManager.ClubData;
        DateTime       currentTime      = DataManager.Instance.ServerTime;
        tierChangeType                   = TierChangeType.NoChange;
        // Uses server time, so the device clock cannot trigger or delay calibration.
        bool           needToCalibrate   = IsDateTimeForCalibrateWorldRankingReached(currentTime);

        // The calibration check runs on its own and shows its own popup; tierChangeType returned
        // here reflects only the club tier.
        if (!isBusyCheckingCalibration)
        {
            if (needToCalibrate)
            {
                Debug.Log("ClubTierRecorder: need to calibrate after checking server DateTime.");
                ClubFameBadgeManager.Instance.StartCoroutine(CheckForWeeklyCalibration(initialDelay: 1f));
            }
        }


        // check for tier up, if true proceed to popup tier up
        int  prevTier;
        // A missing or unparsable recorded tier counts as 0, so the first real tier produces
        // TierInfo instead of TierUp.
        bool success    = Int32.TryParse(recordedClubTier.highestClubTier, out prevTier);
        if (!success)
        {
            prevTier = 0;//represent no clubdata.
        }

        int  newTier;
        success         = Int32.TryParse(clubData.ClubTier, out newTier);
        if (!success)
        {
            Debug.LogWarning("ClubTierRecorder: unable to parse clubData.ClubTier: " + clubData.ClubTier + ". Zero value will be used instead.");
            newTier     = 0;//represent no clubdata.
        }

        // Only increases are handled, so the recorded value stays the highest tier seen. Examples:
        // prev 0, new 3 gives TierInfo; prev 2, new 3 gives TierUp; prev 0, new 1 gives NoChange
        // but still records 1.
        if (prevTier < newTier)
        {
            if(newTier == doNotShowPopupIfTier)
            {
                tierChangeType = TierChangeType.NoChange;
            }
            else if(prevTier == 0)
            {
                tierChangeType =  TierChangeType.TierInfo;
            }
            else
            {
                tierChangeType = TierChangeType.TierUp;
            }
            // Stores the tier string as received; it is parsed again on the next check.
            needToSaveToDisk |= SetRecordedData(clubData.ClubTier);
        }

        

        Debug.Log("ClubTierRecorder: data changed type found: " + tierChangeType);
    }

    /// <summary>
    /// The folder is ensured before writing the file into it; neither result is acted on.
    /// </summary>
    private void SaveToDisk()
    {
        bool folderSuccess     = SaveHelper.TryCheckOrCreateFolder(folderPath);
        bool saveSuccess       = SaveHelper.TrySave(folderPath, fullFilePath, recordedClubTier);
    }

    // event triggered to check current users' clubTier change from before
    public void CheckForClubTierChanged()
    {   
        TierChangeType tierChangeType;
        bool           needToSaveToDisk;
        ProcessDataChanged(out tierChangeType, out needToSaveToDisk);

        // Saving comes before the popup decision, so the new tier persists even if the popup is
        // later stopped by Dispose.
        if (needToSaveToDisk)
        {
            SaveToDisk();
        }
        
        if (tierChangeType == TierChangeType.NoChange)
        {
            return;
        }

        // A newer change replaces a still-waiting popup, so only the latest change type is shown.
        if (HasTierUpPopupCoroutineRunning)
        {
            Debug.LogWarning("ClubTierRecorder: still unable to display popup to notify the user but somehow clubtier has changed again during this time.");
            ClubFameBadgeManager.Instance.StopCoroutine(displayedPopupCoroutineForTierUp);
        }

        Debug.Log("ClubTierRecorder: will wait to display ClubTierUp popup.");
        displayedPopupCoroutineForTierUp = ClubFameBadgeManager.Instance.StartCoroutine(SpawnPopupAtProperTimeRoutine(tierChangeType, PopupDisplayType.ClubTierUp));
    }

    // waits until it is safe to spawn a popup (other popups or overlays may be showing first),
    // then displays the popup that has been kept up until this point.
    IEnumerator SpawnPopupAtProperTimeRoutine(TierChangeType tierChangeType, PopupDisplayType displayType, UnityAction callbackWhenSpawnPopup = null)
    {

        // The outer loop rechecks the condition after WaitUntil resumes, so spawning proceeds only
        // while it still holds.
        while (!UIManager.inst.IsSafeToSpawnExternalPopup())
        {
            yield return new WaitUntil(() => UIManager.inst.IsSafeToSpawnExternalPopup());
        }

        // The cast assumes the spawned "ClubTierPopup" is a ClubTierPopup; the switch below picks
        // which data it shows.
        ClubTierPopup popup = (ClubTierPopup)UIManager.inst.SpawnPopup("ClubTierPopup");
        Debug.Log("ClubTierRecorder: display ClubTierUp popup type: " + tierChangeType);

        switch (tierChangeType)
        {
            case TierChangeType.TierInfo:
                popup.ShowDataTierInformation();

                break;
            case TierChangeType.TierUp:
                popup.ShowDataWhenTierUp(true);

                break;
            case TierChangeType.DropWorldRank100:
                popup.ShowDataWhenWorldRankingDropFromTop100(true);

                break;
            case TierChangeType.StayWorldRank100:
                popup.ShowDataWhenWorldRankingStayTop100();

                break;
            case TierChangeType.WorldRankUp100Entry:
                popup.ShowDataWhenWorldRankingUpTop100(true);

                break;
            case TierChangeType.WorldRankUp100Better:
                popup.ShowDataWhenWorldRankingUpTop100(false);
                break;
            case TierChangeType.NoChange:
                Debug.LogWarning("ClubTierRecorder: cannot show popup with TierChangeType.NoChange.");
                break;
            default:
                Debug.LogError("ClubTierRecorder: unsupported tierChangeType: " + tierChangeType);
                break;
        }

        // Reports through the recorder ClubFameBadgeManager holds, which clears the handle
        // matching displayType.
        ClubTierRecorder clubTierRecorder = ClubFameBadgeManager.Instance.ClubTierRecorder;
        clubTierRecorder.OnSpawnPopupCoroutineFinished(displayType);

        // invoke callback
        if(callbackWhenSpawnPopup != null)
        {
            // For weekly calibration this records the next date and ranking, and clears the busy
            // flag only after the popup is shown.
            callbackWhenSpawnPopup.Invoke();
        }
    }


    /// <summary>
    /// Waits initialDelay seconds, then asks the backend; each failure path clears the busy flag so
    /// a later ProcessDataChanged can retry.
    /// </summary>
    private IEnumerator CheckForWeeklyCalibration(float initialDelay)
    {
        this.isBusyCheckingCalibration = true;

        yield return new WaitForSeconds(initialDelay);
        NetworkController.Instance.CheckWorldRankWeeklyCalibration(delegate (bool success, JObject data) {

            Debug.Log("ClubTierRecorder: get weelky calibration result from backend");
            Debug.Log("ClubTierRecorder: data is " + data);

            if (!success)
            {
                Debug.LogWarning("ClubTierRecorder: fail result from backend while trying to check for weelky calibration, operation aborted.");
                this.isBusyCheckingCalibration = false;
                return;
            }

            JToken finishedToken;
            // The response must carry a Finished key; without it the check is abandoned for now.
            success = data.TryGetValue("Finished", out finishedToken);
            if (!success)
            {
                Debug.LogWarning("ClubTierRecorder: key Finished is not available from data received from backend while trying to check for weelky calibration, operation aborted.");
                this.isBusyCheckingCalibration = false;
                return;
            }

            bool finished = (bool)finishedToken;
            // When calibration isn't finished, a retry is scheduled after
            // waitTimeBeforeCheckWeeklyCalibration and the busy flag stays true across retries.
            if (!finished)
            {
                // if world rank has not been assigned yet. for eg. new clan has been created or world ranking has not been calibrated yet.
                ClubFameBadgeManager.Instance.StartCoroutine(CheckForWeeklyCalibration(this.waitTimeBeforeCheckWeeklyCalibration));
                return;
            }

            ClubData newClubData;
            success = NetworkResponseHelper.TryGetData(NetworkKeys.clubData, data, out newClubData, HowToDeserialize.DeserializeObject);
            if (!success)
            {
                Debug.LogWarning("ClubTierRecorder: fail to get ClubData from backend while trying to check for weelky calibration, operation aborted.");
                this.isBusyCheckingCalibration = false;
                return;
            }


            // The global club data is replaced first because GetWorldRankTierChangeType reads the
            // new ranking from UserManager.Instance.ClubData.
            UserManager.Instance.ClubData  = newClubData;
            TierChangeType tierChangeType  = GetWorldRankTierChangeType();

            Debug.Log("ClubTierRecorder: after weekly calibration, the result to display popup is " + tierChangeType);

            // This stop runs before the NoChange test, so even a NoChange result cancels a
            // calibration popup that is still waiting.
            if (this.HasCalibratePopupCoroutineRunning)
            {
                Debug.LogWarning("ClubTierRecorder: still unable to display popup to notify the user about weekly calibration but somehow the calibration has changed again.");
                ClubFameBadgeManager.Instance.StopCoroutine(this.displayedPopupCoroutineForCalibration);
            }

            if (tierChangeType == TierChangeType.NoChange)
            {
                // NoChange still records the ranking and next date, so the next check waits until
                // the following calibration day.
                this.RecordCalibrationData();
                this.isBusyCheckingCalibration = false;
                return;
            }
             
            Debug.Log("ClubTierRecorder: will wait to display weekly calibration popup.");

            // Recording is deferred to the callback, so if this coroutine is stopped before
            // showing, the date is not advanced and the busy flag remains set.
            this.displayedPopupCoroutineForCalibration = ClubFameBadgeManager.Instance.StartCoroutine(SpawnPopupAtProperTimeRoutine(tierChangeType, PopupDisplayType.WeeklyCalibration, callbackWhenSpawnPopup: delegate ()
            {
                this.RecordCalibrationData();
                this.isBusyCheckingCalibration = false;
                return;
            }));

            return;
        });
    }

    /// <summary>
    /// Stores the next calibration date from server time and the current world ranking, then always
    /// writes to disk.
    /// </summary>
    void RecordCalibrationData()
    {
        DateTime nextDateToCalibrateRank = GetNextWeekday(DataManager.Instance.ServerTime, this.dayOfWeekToCalibrateWorldRanking, resetTime: true);
        SetRecordedData(nextDateToCalibrateRank);

        SetRecordedData(UserManager.Instance.ClubData.WorldRanking);

        SaveToDisk();
    }


    /// <summary>
    /// Example: start Wednesday, day Monday gives (1 - 3 + 7) % 7 = 5 days ahead; start Monday
    /// gives 0, which becomes 7. With resetTime the result is midnight of that date, built from
    /// year, month and day only.
    /// </summary>
    DateTime GetNextWeekday(DateTime start, DayOfWeek day, bool resetTime = true)
    {
        int daysInWeek = 7;
        int daysToAdd = ((int)day - (int)start.DayOfWeek + daysInWeek) % daysInWeek;
        if (daysToAdd == 0) // allow 7 days next week if start day is the same as request day.
        {
            daysToAdd = daysInWeek;
        }
        DateTime dt = start.AddDays(daysToAdd);
        if (resetTime)
        {
            return new DateTime(dt.Year, dt.Month, dt.Day);
        }
        else
        {
            return dt;
        }
    }

}
