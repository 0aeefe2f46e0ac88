/*
 * Decides when to offer a rate-us popup. InitRateStatus, run as a coroutine, resets the stored
 * state when the club changes, downloads a CSV config and enables the popup only if this
 * platform's row says "Enable". Each *Shown hook checks three basic conditions: the player has not
 * rated, the club level is at least 2 and the popup is enabled. It also checks its own rank or win
 * rule, then sets a shared flag. The next *Hidden hook uses up that flag and tries to show the
 * popup, at most once every 24 hours, after any other popups have closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

internal class RateUsPopupUtil
{
    /// <summary>
    /// A qualifying cup win needs the incremented win count to be a multiple of this, e.g. the 5th,
    /// 10th or 15th win.
    /// </summary>
    private const int NUM_WON_CONSECUTIVE_CUP_MATCHES = 5;
    /// <summary>
    /// Cup results qualify only at rank 5 or better (any rank value of 5 or less).
    /// </summary>
    private const int REQUIRED_CUP_LEADER_BOARD_RANK = 5;
    /// <summary>
    /// Minimum ClubLevel checked by CheckLeagueLevel.
    /// </summary>
    private const int REQUIRED_LEAGUE_LEVEL = 2;
    /// <summary>
    /// Tournament results qualify only at rank 8 or better.
    /// </summary>
    private const int REQUIRED_PREVIOUS_LEAGUE_RANK = 8;
    /// <summary>
    /// Minutes between shows; 1440 minutes is 24 hours.
    /// </summary>
    private const int SHOW_POPUP_INTERVAL = 1440;
    /// <summary>
    /// InitPlayerPrefsStatus resets all four of these keys together when the club changes.
    /// </summary>
    private const string PLAYERPREF_NUM_WON_CONSECUTIVE_CUP_MATCH_KEY = "RateUsNumWonConsecutiveCupMatch";
    private const string PLAYERPREF_POPUP_LAST_SHOWN_TIME_KEY = "RateUsPopupLastShownTime";
    private const string PLAYERPREF_RATEUS_ID_KEY = "RateUsClubId";
    private const string PLAYERPREF_RATEUS_STATUS_KEY = "RateUsStatus";

    /// <summary>
    /// Set only by InitRateStatus. It stays false until the config has an Enable row for this
    /// platform, so before then every Shown hook returns early.
    /// </summary>
    private static bool isPopupEnabled;
    /// <summary>
    /// Holds at most one pending request: whichever Hidden hook runs next uses it and clears it,
    /// whichever Shown hook set it.
    /// </summary>
    private static bool tryToShowRateUsPopup;

    private static string rateusConfigUrl = "https://docs.google.com/spreadsheets/d/YOUR_SHEET_ID/export?format=csv&id=YOUR_SHEET_ID&gid=0";

    /// <summary>
    /// Returns early with a warning on an unsupported platform, a request error or a sheet with no
    /// data rows, and the popup stays disabled.
    /// </summary>
    public static IEnumerator InitRateStatus()
    {
        // Runs before the platform check, so a new club's state is reset even on unsupported
        // platforms.
        InitPlayerPrefsStatus();

        string platform = null;
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                platform = "Android";
                break;
            case RuntimePlatform.IPhonePlayer:
                platform = "iOS";
                break;
            case RuntimePlatform.WindowsPlayer:
                platform = "Windows";
                break;
            default:
                break;
        }

        if (platform == null)
        {
            string err = "RateUsPopupUtil: The platform " + Application.platform + " is not supported.";
            Debug.LogWarning(err);
            yield break;
        }

        string csvText;
        using (UnityWebRequest rateusRequest = UnityWebRequest.Get(rateusConfigUrl))
        {
            // Suspends the coroutine until the download finishes.
            yield return rateusRequest.Send();

            if (rateusRequest.isError)
            {
                string error = "RateUsPopupUtil: rateusRequest error! Message: " + rateusRequest.error;
                Debug.LogWarning(error);
                yield break;
            }
            csvText = rateusRequest.downloadHandler.text;
        }

        List<string[]> lineList;
        bool success = GoogleSheetHelper.TryParseGoogleSheet(csvText, out lineList);

        // Row 0 is treated as a header, so a sheet with a single row holds no config and counts as
        // failure.
        if (!success || lineList.Count <= 1)
        {
            string err = "RateUsPopupUtil: fail to parse rate us config google sheet. All operation abort.";
            Debug.LogWarning(err);
            yield break;
        }

        // Column 0 is the platform name and column 1 its state. The first matching row decides,
        // and any value but "Enable" leaves the popup disabled.
        for (int i = 1; i < lineList.Count; ++i)
        {
            if (lineList[i][0] == platform)
            {
                if (lineList[i][1] == "Enable")
                {
                    isPopupEnabled = true;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Ties the stored state to the current club ID. On first run or after a club change, the rated
    /// flag, cup-win count and last-shown time start over.
    /// </summary>
    private static void InitPlayerPrefsStatus()
    {
        string rateclubId = PlayerPrefs.GetString(PLAYERPREF_RATEUS_ID_KEY);
        string clubId = Singleton<UserManager>.Instance.ClubData.ID.ToString();
        if (string.IsNullOrEmpty(rateclubId) || clubId != rateclubId)
        {
            PlayerPrefs.SetString(PLAYERPREF_RATEUS_ID_KEY, clubId);
            PlayerPrefs.SetString(PLAYERPREF_RATEUS_STATUS_KEY, false.ToString());
            PlayerPrefs.SetInt(PLAYERPREF_NUM_WON_CONSECUTIVE_CUP_MATCH_KEY, 0);
            PlayerPrefs.SetString(PLAYERPREF_POPUP_LAST_SHOWN_TIME_KEY, string.Empty);
        }
    }

    private static bool CheckBasicConditions()
    {
        return !HasPlayerRated() && CheckLeagueLevel() && IsPopupEnabled();
    }

    private static bool CheckLeagueLevel()
    {
        return Singleton<UserManager>.Instance.ClubData.ClubLevel >= REQUIRED_LEAGUE_LEVEL;
    }

    /// <summary>
    /// Reads the status only once a club ID is stored, and an empty status counts as not rated.
    /// bool.Parse reads the "True"/"False" text that bool.ToString writes here and in
    /// InitPlayerPrefsStatus.
    /// </summary>
    private static bool HasPlayerRated()
    {
        string rateclubId = PlayerPrefs.GetString(PLAYERPREF_RATEUS_ID_KEY);
        if (!string.IsNullOrEmpty(rateclubId))
        {
            string rateStatus = PlayerPrefs.GetString(PLAYERPREF_RATEUS_STATUS_KEY);
            if (!string.IsNullOrEmpty(rateStatus))
            {
                return bool.Parse(rateStatus);
            }
        }
        return false;
    }

    private static bool IsPopupEnabled()
    {
        return isPopupEnabled;
    }

    /// <summary>
    /// Stored against the club ID that InitPlayerPrefsStatus last recorded; a club change resets it
    /// to false.
    /// </summary>
    public static void SetRateStatus(bool rated)
    {
        PlayerPrefs.SetString(PLAYERPREF_RATEUS_STATUS_KEY, rated.ToString());
    }

    /// <summary>
    /// Passed through to the coroutine, where only CupResult changes its behaviour.
    /// </summary>
    private enum ShowPopupType
    {
        PremiumReward,
        TournamentReward,
        CupResult,
        MatchEnded,
        MatchReport
    }

    private static void TryToShowRateUsPopup(ShowPopupType type)
    {
        // With no stored time, or one it cannot read, this stays at DateTime's minimum value, so a
        // first attempt always passes the interval check.

        DateTime lastTimeShown = new DateTime();

        string lastTimeShownString = PlayerPrefs.GetString(PLAYERPREF_POPUP_LAST_SHOWN_TIME_KEY);
        if (!string.IsNullOrEmpty(lastTimeShownString))
        {
            DateTime.TryParse(lastTimeShownString, out lastTimeShown);
        }

        // Example: if the popup was last shown 20 hours ago, that is 1200 minutes, under 1440, so
        // nothing happens. The time is written only when the popup actually spawns, so an attempt
        // that times out can retry at the next event.
        DateTime timeNow = DateTime.UtcNow;
        if ((timeNow - lastTimeShown).TotalMinutes < SHOW_POPUP_INTERVAL)
        {
            return;
        }

        // UIManager.inst hosts the coroutine because this static class cannot run one itself.
        UIManager.inst.StartCoroutine(TryToShowRateUsPopupCoroutine(type, timeNow));
    }

    /// <summary>
    /// Waits while another popup is open, or, for a cup result, while CupMatchesUI still has
    /// current rewards. With the defaults it checks and waits six times (t = 0 to 2.5, each wait
    /// adding 0.5), then gives up at t = 3.0 without showing anything.
    /// </summary>
    private static IEnumerator TryToShowRateUsPopupCoroutine(ShowPopupType type, DateTime timeStamp, float duration = 3.0f, float interval = 0.5f)
    {
        float t = 0.0f;
        while (true)
        {
            bool showingPopup = UIManager.inst.HasActivePopup();
            bool showingCupResult = (type == ShowPopupType.CupResult && CupMatchesUI.HasCurrentRewards());
            if (showingPopup || showingCupResult)
            {
                yield return new WaitForSeconds(interval);
                t += interval;
                if (t >= duration)
                {
                    break;
                }
            }
            else
            {
                UIManager.inst.SpawnPopup("RateUsPopup");
                // Records the time taken when the attempt started, not when the popup spawned.
                PlayerPrefs.SetString(PLAYERPREF_POPUP_LAST_SHOWN_TIME_KEY, timeStamp.ToString());
                break;
            }
        }
    }

    /// <summary>
    /// The premium reward path has no extra rule beyond the basic conditions.
    /// </summary>
    public static void OnCupDailyRewardPopupShown()
    {
        if (!CheckBasicConditions())
        {
            return;
        }
        tryToShowRateUsPopup = true;
    }

    /// <summary>
    /// Hands off to OnReceivedPremiumReward, which uses up and clears the shared flag.
    /// </summary>
    public static void OnCupDailyRewardPopupHidden()
    {
        OnReceivedPremiumReward();
    }

    private static void OnReceivedPremiumReward()
    {
        if (tryToShowRateUsPopup)
        {
            TryToShowRateUsPopup(ShowPopupType.PremiumReward);
        }
        tryToShowRateUsPopup = false;
    }

    /// <summary>
    /// Only ranks of 8 or less qualify.
    /// </summary>
    public static void OnTournamentRewardPopupShown(int rank)
    {
        if (!CheckBasicConditions())
        {
            return;
        }

        if (rank > REQUIRED_PREVIOUS_LEAGUE_RANK)
        {
            return;
        }

        tryToShowRateUsPopup = true;
    }

    public static void OnTournamentRewardPopupHidden()
    {
        if (tryToShowRateUsPopup)
        {
            TryToShowRateUsPopup(ShowPopupType.TournamentReward);
        }
        tryToShowRateUsPopup = false;
    }

    /// <summary>
    /// Only ranks of 5 or less qualify.
    /// </summary>
    public static void OnCupResultPopupShown(int rank)
    {
        if (!CheckBasicConditions())
        {
            return;
        }

        if (rank > REQUIRED_CUP_LEADER_BOARD_RANK)
        {
            return;
        }

        tryToShowRateUsPopup = true;
    }

    public static void OnCupResultPopupHidden()
    {
        if (tryToShowRateUsPopup)
        {
            TryToShowRateUsPopup(ShowPopupType.CupResult);
        }
        tryToShowRateUsPopup = false;
    }

    /// <summary>
    /// Any league win qualifies. A cup win qualifies only when the incremented counter reaches a
    /// multiple of 5. Losses return before the counter is touched.
    /// </summary>
    public static void OnMatchEndedPopupShown(CompetitiveType matchType, bool win)
    {
        if (!CheckBasicConditions())
        {
            return;
        }

        if (!win)
        {
            return;
        }

        if (matchType == CompetitiveType.League)
        {
            tryToShowRateUsPopup = true;
        }
        else if (matchType == CompetitiveType.Cup && CheckWonConsecutiveCupMatches())
        {
            tryToShowRateUsPopup = true;
        }
    }

    public static void OnMatchEndedPopupHidden()
    {
        if (tryToShowRateUsPopup)
        {
            TryToShowRateUsPopup(ShowPopupType.MatchEnded);
        }
        tryToShowRateUsPopup = false;
    }

    /// <summary>
    /// Unlike the match-ended hook, league wins never qualify here, while a cup win still advances
    /// the shared counter.
    /// </summary>
    public static void OnMatchReportPopupShown(CompetitiveType matchType, bool win)
    {
        if (!CheckBasicConditions())
        {
            return;
        }

        if (!win)
        {
            return;
        }

        if (matchType == CompetitiveType.Cup && CheckWonConsecutiveCupMatches())
        {
            tryToShowRateUsPopup = true;
        }
    }

    public static void OnMatchReportPopupHidden()
    {
        if (tryToShowRateUsPopup)
        {
            TryToShowRateUsPopup(ShowPopupType.MatchReport);
        }
        tryToShowRateUsPopup = false;
    }

    /// <summary>
    /// Every call increments the stored count, so calling it is also what records a cup win.
    /// Example: a stored 4 becomes 5, and 5 % 5 == 0, so it returns true; a stored 5 becomes 6 and
    /// it returns false.
    /// </summary>
    private static bool CheckWonConsecutiveCupMatches()
    {
        int numWonConsecutiveMatches = CountWonConsecutiveCupMatches();
        return numWonConsecutiveMatches % NUM_WON_CONSECUTIVE_CUP_MATCHES == 0;
    }

    private static int CountWonConsecutiveCupMatches()
    {
        // PlayerPrefs.GetInt returns 0 when the key is missing, so the first counted win stores 1.
        int numWonMatches = PlayerPrefs.GetInt(PLAYERPREF_NUM_WON_CONSECUTIVE_CUP_MATCH_KEY);
        ++numWonMatches;
        PlayerPrefs.SetInt(PLAYERPREF_NUM_WON_CONSECUTIVE_CUP_MATCH_KEY, numWonMatches);
        return numWonMatches;
    }
}
