/*
 * Runs the cup opponent-matching popup. Activation resets the labels, starts a random-length spin
 * and, in parallel, requests an opponent for the selected cup. When OnMatchingFinished is called,
 * the popup waits for that response, reveals both clubs' percentages and stars, then after a pause
 * requests the game itself. Depending on CupConfirmPopup.isSkipLiveMatch, the result is shown in a
 * win/lose popup or handed to the live match view. Match and report data are kept in static fields
 * so other screens can read them after this popup is despawned, and a failed request just despawns
 * it.
 */
using System.Collections;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;

class CupMatchingAnimationPopup : BasePopup
{
    [SerializeField]
    TextMeshProUGUI player1ClubName;

    [SerializeField]
    TextMeshProUGUI player1Percent;

    [SerializeField]
    TextMeshProUGUI player2ClubName;
    [SerializeField]
    TextMeshProUGUI player2Percent;

    [SerializeField]
    SetEmblemTemplate emblem1;

    [SerializeField]
    CupMatchingSpinner spinner;

    [SerializeField]
    RectTransform countDownLabel;

    [SerializeField]
    TextMeshProUGUI findingOpponentText;

    [SerializeField]
    TextMeshProUGUI estimatedTimeText;

    [SerializeField] 
    QualityStarGroup player1Star;

    [SerializeField]
    QualityStarGroup player2Star;

    /// <summary>
    /// Pause between revealing the opponent and requesting the game.
    /// </summary>
    private const float DELAY_SHOW_RESULT = 1.0f;

    /// <summary>
    /// Set only by a successful opponent response. On failure the popup despawns instead, so
    /// DoOnMatchingFinished never passes its wait.
    /// </summary>
    private bool opponentReceived = false;

	/// <summary>
	/// Filled from the opponent response and sent back unchanged in RequestNewCupGame; the result
	/// display uses it too.
	/// </summary>
	public static MatchData matchData;
	public static string opponentClubName;
	public static string opponentPercent;
    public static string playerPercent;
    public static ClubEmblemData opponentClubEmblem = null;
    /// <summary>
    /// Replaced by each new game response and flagged as a new report.
    /// </summary>
    private static MatchReportData matchReportData;
    public static MatchReportData MatchReportData
    {
        get
        {
            return matchReportData;
        }
    }

    /// <summary>
    /// Written only on the live-match path, so after a skipped match it still holds the previous
    /// record.
    /// </summary>
    private static MatchRecord matchRecordData;
    public static MatchRecord MatchRecordData
    {
        get
        {
            return matchRecordData;
        }
    }

    void Start()
    {
        // A comma is appended after the localized text.
        findingOpponentText.text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.finding_opponent) + ",";
        estimatedTimeText.text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.estimated_time);
    }

    void Update()
    {
    }

    public override void Activate()
    {
        base.Activate();
        // Init clears the labels before the spin and request start.
        Init();
        DoRequestNewCupGame();
    }

    public void Init()
    {
        player1ClubName.text = Singleton<UserManager>.Instance.ClubData.Name;
        player1Percent.text = string.Empty;
        player2ClubName.text = string.Empty;
        player2Percent.text = string.Empty;
        countDownLabel.gameObject.SetActive(false);

        player1Star.gameObject.SetActive(false);
        player2Star.gameObject.SetActive(false);

        spinner.Init();
    }
    
    void DoRequestNewCupGame()
    {
        Spin();

        // Cleared so values from a previous match cannot be shown while this request is pending.
        opponentClubEmblem = null;
        opponentClubName = null;
        opponentReceived = false;

        NetworkController.Instance.RequestCupOpponent(CupMatchesUI.selectedCupId,
            (success, data) =>
            {
                Debug.Log(success);
                Debug.Log(data);
                
                if (!success)
                {
                    UIManager.inst.DespawnPopup("CupMatchingAnimationPopup");
                    return;
                }

                CupMatchingData cupMatchingData = NetworkResponseHelper.GetData<CupMatchingData>(NetworkKeys.cupMatchingData, data);

                opponentClubEmblem = cupMatchingData.OpponentEmblem;
                matchData = cupMatchingData.MatchInfo;
                opponentClubName = matchData.AwayClub.Name;
                
                float playerCA = cupMatchingData.PlayerCA;
                // Rounded to whole percent, so a CA of 72.6 shows as "73%".
                playerPercent = Mathf.Round(playerCA).ToString() + "%";
                float opponentCA = cupMatchingData.OpponentCA;
                opponentPercent = Mathf.Round(opponentCA).ToString() + "%";
                
                // Stars are set now but stay hidden until the result is revealed.
                player1Star.SetQuality(QualityUtil.GetCAFromPercent(playerCA));
                player2Star.SetQuality(QualityUtil.GetCAFromPercent(opponentCA));
                opponentReceived = true;
            });
    }

    public void Spin()
    {
        countDownLabel.gameObject.SetActive(true);
        // The spin takes a random 3 to 5 seconds. The opponent request runs at the same time, and
        // OnMatchingFinished waits for it to be stored once the spin ends.
        float spinTime = UnityEngine.Random.Range(3, 5f);
        spinner.Spin(spinTime);
    }
    
    public void OnMatchingFinished()
    {
        StartCoroutine(DoOnMatchingFinished());
    }
    
    private IEnumerator DoOnMatchingFinished()
    {
        // Spin length and network time are independent; this holds the reveal until the opponent
        // data has arrived.
        yield return new WaitUntil(() => opponentReceived);

        countDownLabel.gameObject.SetActive(false);

        player2ClubName.text = opponentClubName;
        player2Percent.text = opponentPercent;

        player1Percent.text = playerPercent;
        
        player1Star.gameObject.SetActive(true);
        player2Star.gameObject.SetActive(true);

        yield return new WaitForSeconds(DELAY_SHOW_RESULT);

        LoaderPopup.Show();
        
        // The matched game is sent back with the cup id and the skip choice, which decides which
        // result shape the response carries.
        NetworkController.Instance.RequestNewCupGame(matchData, CupMatchesUI.selectedCupId, CupConfirmPopup.isSkipLiveMatch, 
        (success, data) =>
        {
            Debug.Log(success);
            Debug.Log(data);
            LoaderPopup.Hide();

            if (!success)
            {
                UIManager.inst.DespawnPopup("CupMatchingAnimationPopup");
                return;
            }

            // A skipped match returns a finished report; a live match returns a record for
            // playback plus a report under a separate key. Both paths update the daily cup reward,
            // daily wins and squad.
            if (CupConfirmPopup.isSkipLiveMatch)
            {
                CupMatchReportData cupMatchReportData = NetworkResponseHelper.GetData<CupMatchReportData>(NetworkKeys.cupMatchReportData, data);

                Singleton<UserManager>.Instance.ClubData.DailyCupRewardData = cupMatchReportData.DailyCupReward;
                Singleton<UserManager>.Instance.ClubData.CupDailyWin = cupMatchReportData.CupDailyWin;
                Singleton<UserManager>.Instance.SquadData = cupMatchReportData.PlayerSquad;

                matchReportData = cupMatchReportData.MatchReportData;
                matchReportData.isNewMatchReport = true;
            }
            else
            {
                CupMatchResultData cupMatchResultData = NetworkResponseHelper.GetData<CupMatchResultData>(NetworkKeys.cupMatchResultData, data);

                Singleton<UserManager>.Instance.ClubData.DailyCupRewardData = cupMatchResultData.DailyCupReward;
                Singleton<UserManager>.Instance.ClubData.CupDailyWin = cupMatchResultData.CupDailyWin;
                Singleton<UserManager>.Instance.SquadData = cupMatchResultData.PlayerSquad;

                matchRecordData = cupMatchResultData.MatchData;

                matchReportData = NetworkResponseHelper.GetData<MatchReportData>(NetworkKeys.matchReportData, data);
                matchReportData.isNewMatchReport = true;
            }

            ShowLiveMatchOrMatchResult();
        });
    }

    private void ShowLiveMatchOrMatchResult()
    {
        // The popup removes itself before showing the next screen.
        UIManager.inst.DespawnPopup("CupMatchingAnimationPopup");

        if (CupConfirmPopup.isSkipLiveMatch)
        {
            CupWinLosePopup popup = UIManager.inst.SpawnPopup("CupWinLosePopup") as CupWinLosePopup;

            // The match counts as a win when the winning team's club ID equals the player's club
            // ID.
            bool isWin = (matchReportData.WinningTeam.Club.ID == Singleton<UserManager>.Instance.ClubData.ID);
            
            popup.SetWinLoseAndMatchReportData(isWin, matchData, matchReportData, null, true);
            
            TopMenu.Instance.Menu.UpdateNotifications(new System.TimeSpan());
        }
        else
        {
            // Builds live match data from the match and its record, turns on the live button,
            // keeps CupContent from refreshing daily cup rewards when its page opens, and starts
            // the live view tagged "cup".
            LiveMatchData liveMatchData = new LiveMatchData();

            MatchDataManager.ProcessMatchRecord(matchData, matchRecordData, null, liveMatchData);

            TopMenu.Instance.Menu.EnableLiveButton(true);

            CupContent.Instance.SetRefreshDailyCupRewardOnOpenPage(false);

            Live.Instance.SetCurrentLiveMatchData(liveMatchData, matchReportData, null, "cup");
        }
    }
}
