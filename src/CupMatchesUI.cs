/*
 * Drives the cup lobby screen. On each enable it resets the static flags, reads the cup lock
 * window and asks the server for lobby info. That response feeds PopulateNodes with the cup list,
 * CupContent with the feed, and the unclaimed-reward chain with the rewards. PopulateNodes merges
 * the fresh list with the static lobbyData cache, keeps one cup per type and pads missing types
 * before rebuilding the node objects. Rewards are shown one at a time: closing each popup claims
 * it on the server, credits it and, after a second, shows the next. Update polls the lock status
 * every frame, and static entry points reach the component through inst, which Start assigns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CupMatchesUI : MonoBehaviour
{
    [SerializeField]
    Int32 iNode = 3;    // 3 Node

    /// <summary>
    /// Width forced onto content by UpdateContentUI when it has fewer than three children, so the
    /// nodes sit centred; the default works out to 1890.
    /// </summary>
    [SerializeField]
    float minWidthContent = 1904 - 14;

    [SerializeField]
    RectTransform content;

    /// <summary>
    /// Nodes currently instantiated under content. PopulateNodes destroys and rebuilds them on
    /// every refresh, and the play-button and highlight methods iterate this list.
    /// </summary>
    [SerializeField]
    List<CupMatchNode> cupMatchNodes;

    /// <summary>
    /// Prefab cloned once for each entry of lobbyData.
    /// </summary>
    [SerializeField]
    CupMatchNode cupMatchNode;

    [SerializeField]
    CupDailyRewardsContent cupDailyRewardsContent;

	[SerializeField]
	NewsFeedContent     newsFeedContent;

    [SerializeField]
    RectTransform blockScreen;

    [Header("Cup lobby status")]

    [SerializeField]
    RectTransform cupLobbyStatusScreen;

    [SerializeField]
    TextMeshProUGUI cupLobbyStatusText;

    [SerializeField]
    CanvasGroup cupLobbyScreenStatusBGCanvas;

    [SerializeField]
    CanvasGroup cupLobbyScreenStatusTextCanvas;

    [Header("UI Layout")]

    [SerializeField]
    private HorizontalLayoutGroup horizontalLayoutGroup;

    [SerializeField]
    private ContentSizeFitter contentsizeFitter;

    [SerializeField]
    private LayoutElement contentLayoutElement;

	public static DateTime cupLockTime;     // time in server, Any Time >= cupLockTime would be locked
    private static DateTime startLockedTime;    // check with server time
    private static DateTime endLockedTime;      // check with server time
    /// <summary>
    /// Last result of TryGetCupLockedTime. UpdateCupLocked re-queries it every frame while it is
    /// MatchDataManagerBusy.
    /// </summary>
    private static MatchDataManager.CupLockedTimeStatus status;

    /// <summary>
    /// Set around the lobby request and each reward claim. During a reward chain it stays true
    /// until the last reward is claimed.
    /// </summary>
    public static bool isDoingNetworkRequest = false;

    /// <summary>
    /// Static, so it stays false for the rest of the session after the first enable. Every later
    /// enable passes true to SetLobbyInfo, which then notifies the daily rewards content.
    /// </summary>
    public static bool isFristTime = true;

    public static bool isLockedAllUi = false;

    public static bool isLockedPlayButton = false;
    
    public static bool isReceivingRewards = false;

    public static bool isShowLeagueMatchDuringCupPopup = false;

    public static CupMatchesUI inst = null;

    /// <summary>
    /// Cleared on each enable. DoPlayCup calls PlayCup on it once the league-during-cup popup is
    /// confirmed.
    /// </summary>
    public static CupMatchNode cupToBePlayed = null;

    public static CupMatchType selectedCupType = CupMatchType.Undefined;

    public static System.Guid selectedCupId = System.Guid.Empty;

    /// <summary>
    /// Position in currentRewards of the reward whose popup is showing; advanced after each claim.
    /// </summary>
    private static int currentRewardsIndex = 0;

    /// <summary>
    /// Static cache that survives re-enables. After PopulateNodes it holds exactly the entries
    /// shown as nodes, so cups missing from a later response can still be shown until they expire.
    /// </summary>
    private static List<CupLobbyData> lobbyData = new List<CupLobbyData>();

    /// <summary>
    /// The filtered reward list being worked through. Its being non-null is what HasCurrentRewards
    /// reports.
    /// </summary>
    private static List<UnclaimedCupReward> currentRewards = null;

    /// <summary>
    /// The reward whose popup is open, claimed by OnGetUnclaimedRewardsFinished when that popup
    /// closes.
    /// </summary>
    private static UnclaimedCupReward currentReward = null;

    void Start()
    {
        inst = this;

        // The status overlay starts hidden; UpdateCupLocked decides from the first frame whether
        // to show it.
        blockScreen.gameObject.SetActive(false);
        cupLobbyStatusScreen.gameObject.SetActive(false);
		cupLobbyStatusText.gameObject.SetActive(true);
    }

    private void OnEnable()
    {
        // clear tamp data
        StopAllCoroutines();
        cupToBePlayed = null;
        isDoingNetworkRequest = false;
        isLockedAllUi = false;
        isLockedPlayButton = false;
        isReceivingRewards = false;
        isShowLeagueMatchDuringCupPopup = false;

        // Runs before the lobby request so status is valid before the first Update polls it.
        CheckCupLockedTime();

        // False on the first enable and true afterwards; see isFristTime.
        SetLobbyInfo(!isFristTime);
        isFristTime = false;
    }

    void Update()
    {
        UpdateCupLocked();
    }

    public void SetLobbyInfo(bool callOnCupLiveMatchFinish = false)
    {
        isDoingNetworkRequest = true;

        NetworkController.Instance.GetCupLobbyInfo(
        (success, data) =>
        {
            Debug.Log(success);
            Debug.Log(data);

            // set cup nodes
            List<CupLobbyData> list = NetworkResponseHelper.GetData<List<CupLobbyData>>(NetworkKeys.cupData, data);

            PopulateNodes(list);

            // set cup content
            List<CupFeedEntry> feedData = NetworkResponseHelper.GetData<List<CupFeedEntry>>(NetworkKeys.feed, data);
            CupContent.Instance.SetFeedData(feedData);
            
            // check unclaimed rewards
            List<UnclaimedCupReward> unclaimedCupReward = NetworkResponseHelper.GetData<List<UnclaimedCupReward>>(NetworkKeys.unClaimedRewards, data);

            // CheckUnclaimedRewards also strips rewards whose ClaimTime is still in the future, so
            // only the claimable remainder reaches the coroutine.
            if (CheckUnclaimedRewards(unclaimedCupReward))
            {
                // Started as a coroutine so the reward popups can wait for the league-during-cup
                // popup to close.
                StartCoroutine(DoGetUnclaimedRewards(unclaimedCupReward));
            }

            if (callOnCupLiveMatchFinish)
            {
                inst.cupDailyRewardsContent.OnCupLiveMatchFinish();
            }

            isDoingNetworkRequest = false;
        });

    }

    /// <summary>
    /// ShowPopup despawns every open popup. This therefore waits frame by frame while the
    /// league-during-cup popup is open, then one more second, before the first result popup
    /// replaces whatever is shown.
    /// </summary>
    IEnumerator DoGetUnclaimedRewards(List<UnclaimedCupReward> unclaimedCupReward)
    {
        while (isShowLeagueMatchDuringCupPopup)
        {
            yield return 0;
        }

        yield return new WaitForSeconds(1.0f);

        GetUnclaimedRewards(unclaimedCupReward);
    }

    /// <summary>
    /// Rebuilds the lobby nodes from the fresh server list plus the static cache. Expired or
    /// non-open entries are dropped from both, and cached entries whose id is in the fresh list are
    /// dropped so the server copy wins. Both are then merged, sorted by type and then StartTime,
    /// and reduced to the earliest cup of each type. Example: OneHour 10:00, OneHour 11:00 and
    /// TwoHours 10:00 keep OneHour 10:00 and TwoHours 10:00.
    /// </summary>
    void PopulateNodes(List<CupLobbyData> list)
    {
        DateTime now = Singleton<DataManager>.Instance.ServerTime;

        // remove old data base on now
        for (int i = list.Count - 1; i > -1; i--)
        {
            // Removal happens in place, so the caller's list loses these entries as well.
            if (now > list[i].EndTime || list[i].isOpenClub == false)
            {
                list.RemoveAt(i);
            }
        }

        for (int i = lobbyData.Count - 1; i > -1; i--)
        {
            if (now > lobbyData[i].EndTime || lobbyData[i].isOpenClub == false)
            {
                lobbyData.RemoveAt(i);
            }
        }

        // remove data in lobby data for another cup has same type with data this turn, prepare for below script
        for (int i = lobbyData.Count - 1; i > -1; i--)
        {
            CupLobbyData d = list.Find(x => x.id == lobbyData[i].id);

            if (d != null)
            {
                lobbyData.RemoveAt(i);
            }
        }

        // Cached cups the server no longer returned, but which are still running, are merged back
        // in.
        list.AddRange(lobbyData);

        // order by type,
        list.Sort(delegate (CupLobbyData a, CupLobbyData b)
        {
            // Orders by the type's integer value ascending and breaks ties by earlier StartTime.
            return CupMatchNode.GetCupMatchType(a) == CupMatchNode.GetCupMatchType(b) 
                ? a.StartTime.CompareTo(b.StartTime) 
                : ((int)CupMatchNode.GetCupMatchType(a) - (int)CupMatchNode.GetCupMatchType(b));
        });

        // shorter type ,long cup stay, remove most type ( duplicate type ) 
        lobbyData.Clear();

        // maxType only rises, so after the sort the first entry of each type is kept and the rest
        // of that type are skipped. A type whose integer value is not above 0 is never kept.
        int maxType = 0;
        for (int i = 0; i < list.Count; i++)
        {
            if ((int)CupMatchNode.GetCupMatchType(list[i]) > maxType)
            {
                maxType = (int)CupMatchNode.GetCupMatchType(list[i]);
                lobbyData.Add(list[i]);
            }
        }

        // destroy old instances of node
        for (int i = cupMatchNodes.Count - 1; i > -1; i--)
        {
            CupMatchNode node = cupMatchNodes[i];
            cupMatchNodes.RemoveAt(i);
            // Detaching first drops content.childCount at once. Destroy only takes effect at the
            // end of the frame, while UpdateContentUI counts children later in this same call.
            node.transform.SetParent(null);
            Destroy(node.gameObject);
        }

        // With fewer than three cups, each missing one-, two- or four-hour type gets a placeholder
        // starting now with isOpenClub false. Placeholders are therefore pruned from the cache on
        // the next call, and the padded list is re-sorted with the same ordering.
        if (lobbyData.Count < 3)
        {
            if (lobbyData.Find(item => CupMatchNode.GetCupMatchType(item) == CupMatchType.OneHour) == null)
                lobbyData.Add(new CupLobbyData() { StartTime = now, EndTime = now.AddHours(1), isOpenClub = false });
            
            if (lobbyData.Find(item => CupMatchNode.GetCupMatchType(item) == CupMatchType.TwoHours) == null)
                lobbyData.Add(new CupLobbyData() { StartTime = now, EndTime = now.AddHours(2), isOpenClub = false });
            
            if (lobbyData.Find(item => CupMatchNode.GetCupMatchType(item) == CupMatchType.FourHours) == null)
                lobbyData.Add(new CupLobbyData() { StartTime = now, EndTime = now.AddHours(4), isOpenClub = false });

            // order by type,
            lobbyData.Sort(delegate (CupLobbyData a, CupLobbyData b)
            {
                return CupMatchNode.GetCupMatchType(a) == CupMatchNode.GetCupMatchType(b)
                    ? a.StartTime.CompareTo(b.StartTime)
                    : ((int)CupMatchNode.GetCupMatchType(a) - (int)CupMatchNode.GetCupMatchType(b));
            });
        }

        // create new instances of node
        for (int i = 0; i < lobbyData.Count; i++)
        {
            CupMatchNode newNode = Instantiate(cupMatchNode, content);

            newNode.SetData(lobbyData[i]);

            cupMatchNodes.Add(newNode);
        }

        UpdateContentUI();
    }
    
    /// <summary>
    /// True as soon as any lineup player's ConditionInt is below the training threshold. An empty
    /// lineup gives false.
    /// </summary>
    public static bool HasTiredPlayer()
    {
        IEnumerable<PlayerData> lineupPlayers = Singleton<UserManager>.Instance.SquadData.LineUpPlayers();

        foreach (PlayerData p in lineupPlayers)
        {
            if (p.ConditionInt < Singleton<TrainingManager>.Instance.ConditionNeededToTrain)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True as soon as any lineup player still has RecoveryRemain above zero. An empty lineup gives
    /// false.
    /// </summary>
    public static bool HasInjuredPlayer()
    {
        IEnumerable<PlayerData> lineupPlayers = Singleton<UserManager>.Instance.SquadData.LineUpPlayers();

        foreach (PlayerData p in lineupPlayers)
        {
            if (p.RecoveryRemain > 0)
            {
                return true;
            }
        }

        return false;
    }
    #region popup
    /// <summary>
    /// Despawns every open popup before spawning, so only the named popup remains.
    /// </summary>
    public static void ShowPopup(string popupName, float delay = 0.0f)
    {
        UIManager.inst.DespawnAllPopup();

        UIManager.inst.SpawnPopup(popupName);
    }

    #endregion

    #region Ui Lock
    #region Lock Play Button
    /// <summary>
    /// The lock flag changes immediately, while the nodes' buttons change only after the
    /// coroutine's delay.
    /// </summary>
    public static void SetEnabledPlayButtons(bool enabled, float delay = 0.0f)
    {
        isLockedPlayButton = !enabled;

        inst.StartCoroutine(DoSetEnabledPlayButtons(enabled, delay));
    }

    private static IEnumerator DoSetEnabledPlayButtons(bool enabled, float delay = 0.0f)
    {
        yield return new WaitForSeconds(delay);

        for (int i = 0; i < inst.cupMatchNodes.Count; i++)
        {
            inst.cupMatchNodes[i].SetEnabledPlayButton(enabled, delay);
        }
    }
    #endregion

    #region Lock All UI

    /// <summary>
    /// UpdateCupLocked calls this every frame, so a new coroutine starts each frame and the flag
    /// always reflects the latest decision.
    /// </summary>
    public static void SetEnabledAllUI(bool enabled, float delay = 0.0f)
    {
        isLockedAllUi = !enabled;

        inst.StartCoroutine(DoSetEnabledAllUi(enabled, delay));
    }

    private static IEnumerator DoSetEnabledAllUi(bool enabled, float delay = 0.0f)
    {
        yield return new WaitForSeconds(delay);

        // The status overlay covers the lobby while the UI is disabled.
        inst.cupLobbyStatusScreen.gameObject.SetActive(!enabled);
    }

    #endregion
    #endregion

    #region Unclaimed Rewards

    /// <summary>
    /// Filters the list in place, removing rewards whose ClaimTime is after now; a ClaimTime equal
    /// to now is kept. Returns false for an empty result.
    /// </summary>
    public static bool CheckUnclaimedRewards(List<UnclaimedCupReward> rewards)
    {
        DateTime now = Singleton<DataManager>.Instance.ServerTime;

        for (int i = rewards.Count - 1; i > -1; i--)
        {
            if(now < rewards[i].ClaimTime)
            {
                rewards.RemoveAt(i);
            }
        }

        return rewards.Count > 0;
    }

    /// <summary>
    /// Starts the chain at index 0. The list must be non-empty, which SetLobbyInfo guarantees by
    /// calling this only after CheckUnclaimedRewards returns true.
    /// </summary>
    public static void GetUnclaimedRewards(List<UnclaimedCupReward> rewards)
    {
        currentRewards = rewards;
        currentRewardsIndex = 0;

        GetUnclaimedRewards(currentRewards[currentRewardsIndex]);
    }

    public static void GetUnclaimedRewards(UnclaimedCupReward reward)
    {
        // The cup type comes from the reward's CupName, and the cash amount is converted to
        // decimal for the popup.
        CupMatchType type = CupMatchNode.GetCupMatchType(reward.CupName);
        int place = reward.Place;
        int token = reward.Tokens;
        decimal money = (decimal)reward.Cash;
        int health = reward.HealthCards;
        int morale = reward.MoraleCards;
        int rests = reward.EnergyCards;
        ShowCupResultPopup(type, place, token, money, health, morale, rests);

        // set data
        currentReward = reward;

        isReceivingRewards = true;
    }

    /// <summary>
    /// Chooses between the no-reward and reward layouts, fills localized texts, and sets the close
    /// callback that claims the reward and advances the chain.
    /// </summary>
    private static void ShowCupResultPopup(CupMatchType type, int place, int token = 0, decimal money = 0, int health = 0, int morale = 0, int rests = 0)
    {
        ShowPopup("CupResultPopup");

        CupResultPopup popup = UIManager.inst.GetPopup("CupResultPopup") as CupResultPopup;

        string title = string.Empty;
        string mainMessage = string.Empty;
        string placeMessage = string.Empty;
        string button = string.Empty;
        string yourReward = string.Empty;
        string noReward = string.Empty;
        
        // Only when all five amounts are zero does the player get the no-reward layout with a done
        // button instead of claim.
        if (token == 0 && money == 0 && health == 0 && morale == 0 && rests == 0) // receive nothing
        {
            GetCupResultNoRewardLocalizedText(type, place, out title, out mainMessage, out placeMessage, out button, out noReward);
            popup.SetNoReward(title, mainMessage, placeMessage, button, noReward);
        }
        else
        {
            GetCupResultLocalizedText(type, place, out title, out mainMessage, out placeMessage, out button, out yourReward);
            popup.SetGetReward(title, mainMessage, placeMessage, button, yourReward, token, money, health, morale, rests);
        }
        
        popup.SetOnClosedCallback(OnGetUnclaimedRewardsFinished);

        RateUsPopupUtil.OnCupResultPopupShown(place);
    }

    /// <summary>
    /// In English, appends a superscript suffix. Remainders 11 to 13 of place % 100 force "th", so
    /// 11, 12 and 113 become 11th, 12th and 113th. Otherwise place % 10 picks the suffix: 21st,
    /// 22nd, 103rd, 4th. A negative place gives a negative remainder and falls to "th". Other
    /// languages get the bare number.
    /// </summary>
    public static string GetOrdinalNumber(int place)
    {
        if (Singleton<LocalizationManager>.Instance.CurrentLangID == "EN")
        {
            string text = string.Empty;

            switch (place % 100)
            {
                case 11:
                case 12:
                case 13:
                    text = "th";
                    break;
            }

            if (text == string.Empty)
            {
                switch (place % 10)
                {
                    case 1:
                        text = "st";
                        break;
                    case 2:
                        text = "nd";
                        break;
                    case 3:
                        text = "rd";
                        break;
                    default:
                        text = "th";
                        break;
                }
            }

            return place + "<sup>" + text + "</sup>";
        }
        else
        {
            return place.ToString();
        }
    }
    
    /// <summary>
    /// Place 1 uses its own two messages with the cup name and no ordinal. Every other place uses
    /// the place-2-to-10 texts with the cup name and the ordinal. The button reads as claim.
    /// </summary>
    private static void GetCupResultLocalizedText(CupMatchType type, int place,
        out string title, out string mainMessage, out string placeMessage, out string button, out string yourReward)
    {
        string cupName = Singleton<LocalizationManager>.Instance.GetText(NetworkKeys.GetCupMatchTypeKey(type));

        title = string.Format(Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.cup_result_title), cupName.ToUpper());

        if (place == 1)
        {
            mainMessage = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.cup_result_main_message_place_1);
            placeMessage = string.Format(Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.cup_result_message_place_1), cupName);
        }
        else
        {
            mainMessage = string.Format(Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.cup_result_main_message_place_2_to_10), cupName);
            string ordinalPlace = GetOrdinalNumber(place);
            placeMessage = string.Format(Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.cup_result_message_PLACE_2_TO_10), ordinalPlace);
        }

        button = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.cup_result_claim);
        yourReward = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.cup_result_reward);
    }

    /// <summary>
    /// Uses the place-2-to-10 texts with the ordinal for any place, including 1, plus the
    /// no-rewards line and a done button.
    /// </summary>
    private static void GetCupResultNoRewardLocalizedText(CupMatchType type, int place,
        out string title, out string mainMessage, out string placeMessage, out string button, out string noReward)
    {
        string cupName = Singleton<LocalizationManager>.Instance.GetText(NetworkKeys.GetCupMatchTypeKey(type));

        title = string.Format(Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.cup_result_title), cupName.ToUpper());

        mainMessage = string.Format(Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.cup_result_main_message_place_2_to_10), cupName);
        string ordinalPlace = GetOrdinalNumber(place);
        placeMessage = string.Format(Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.cup_result_message_PLACE_2_TO_10), ordinalPlace);

        button = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.cup_result_done);
        noReward = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.cup_result_message_no_rewards);
    }

    /// <summary>
    /// Claims currentReward on the server, credits it locally, then either schedules the next
    /// reward or ends the chain. Example with three rewards: closing the first sets the index to 1
    /// and the second shows a second later; after the third, the index reaches 3 and all chain
    /// state is reset.
    /// </summary>
    public static void OnGetUnclaimedRewardsFinished()
    {
        isDoingNetworkRequest = true;

        NetworkController.Instance.ClaimCupReward(
        currentReward.RewardId,
        (success, data) =>
        {
            Debug.Log(success);
            Debug.Log(data);

            AddRewards(currentReward);

            currentRewardsIndex += 1;
            if(currentRewardsIndex < currentRewards.Count)
            {
                inst.StartCoroutine(DoGetNextRewards());
            }
            else
            {
                currentReward = null;
                currentRewards = null;
                currentRewardsIndex = 0;

                isDoingNetworkRequest = false;

                isReceivingRewards = false;
            }
        });
    }

    /// <summary>
    /// Credits only positive amounts. The fly-object animation starts from this component's rect
    /// and receives all five amounts, zeros included.
    /// </summary>
    private static void AddRewards(UnclaimedCupReward reward)
    {
        if (reward.Cash > 0)
        {
            Singleton<UserManager>.Instance.ClaimReward("Cash", reward.Cash);
        }
        if (reward.Tokens > 0)
        {
            Singleton<UserManager>.Instance.ClaimReward("Token", reward.Tokens);
        }
        if (reward.HealthCards > 0)
        {
            Singleton<UserManager>.Instance.ClaimReward("HealthPack", reward.HealthCards);
        }
        if (reward.MoraleCards > 0)
        {
            Singleton<UserManager>.Instance.ClaimReward("MoralePack", reward.MoraleCards);
        }
        if (reward.EnergyCards > 0)
        {
            Singleton<UserManager>.Instance.ClaimReward("RestPack", reward.EnergyCards);
        }

        TopMenu.Instance.StartUpdatingItemsAmount();

        RectTransform source = inst.GetComponent<RectTransform>();
        UIManager.inst.SetFlyObjects(source, reward.Tokens, reward.Cash, reward.HealthCards, reward.MoraleCards, reward.EnergyCards);
    }

    private static IEnumerator DoGetNextRewards()
    {
        yield return new WaitForSeconds(1.0f);

        // The index was already advanced and checked against the count in the claim callback.
        GetUnclaimedRewards(currentRewards[currentRewardsIndex]);
    }
    #endregion

    /// <summary>
    /// Refreshes the lobby with true, so the daily rewards content is notified once the data
    /// arrives.
    /// </summary>
    public static void OnViewMatchReportFinished()
    {
        inst.SetLobbyInfo(true);
    }
    // Cup Lock Timer
    private void CheckCupLockedTime()
    {
        status = Singleton<MatchDataManager>.Instance.TryGetCupLockedTime(out startLockedTime, out endLockedTime);

        string text = string.Empty;

        switch (status)
        {
            case MatchDataManager.CupLockedTimeStatus.MatchDataManagerBusy:
                {
                    text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.cup_lobby_status_busy);
                }
                break;
            case MatchDataManager.CupLockedTimeStatus.HaveLockedTime:
                {
                    text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.cup_lobby_status_locking);
                }
                break;
            case MatchDataManager.CupLockedTimeStatus.NoLockedTime:
            default:
                break;
        }

        cupLobbyStatusText.text = text;
    }

    /// <summary>
    /// Busy: re-query each frame and keep the UI locked while still busy; the next frame uses
    /// whatever status results. Have-locked-time: lock within the half-open window, so with a 12:00
    /// to 12:30 window 12:00 is locked and 12:30 is not. Otherwise the UI stays enabled.
    /// </summary>
    private void UpdateCupLocked()
    {
        if(status == MatchDataManager.CupLockedTimeStatus.MatchDataManagerBusy)
        {
            status = Singleton<MatchDataManager>.Instance.TryGetCupLockedTime(out startLockedTime, out endLockedTime);
            bool locked = status == MatchDataManager.CupLockedTimeStatus.MatchDataManagerBusy;

            SetEnabledAllUI(!locked);
        }
        else if(status == MatchDataManager.CupLockedTimeStatus.HaveLockedTime)
        {
            DateTime now = Singleton<DataManager>.Instance.ServerTime;

            bool locked = (now >= startLockedTime && now < endLockedTime);
            SetEnabledAllUI(!locked);
        }
        else
        {
            SetEnabledAllUI(true);
        }
    }

    /// <summary>
    /// Shows the warning when the cup lock window ends within the given range, ends included, and
    /// the popup's own daily check allows it. The flag set here holds back pending reward popups in
    /// DoGetUnclaimedRewards.
    /// </summary>
    public static void CheckLeagueMatchDuringCupPopup(DateTime startTime, DateTime endTime)
    {
        if(endLockedTime >= startTime && endLockedTime <= endTime && LeagueMatchDuringCupPopup.ShouldShowThisPopupAgainToday())
        {
            LeagueMatchDuringCupPopup popup = UIManager.inst.SpawnPopup("LeagueMatchDuringCupPopup") as LeagueMatchDuringCupPopup;
            
            popup.SetOnClosedCallback(OnCheckLeagueMatchDuringCupPopupClosed);

            isShowLeagueMatchDuringCupPopup = true;
        }
    }

    /// <summary>
    /// Clearing the flag releases any waiting reward coroutine. The cup is started only on confirm,
    /// and only if one was chosen.
    /// </summary>
    public static void OnCheckLeagueMatchDuringCupPopupClosed(bool confirm)
    {
        isShowLeagueMatchDuringCupPopup = false;

        if (confirm && cupToBePlayed != null)
        {
            inst.StartCoroutine(DoPlayCup());
        }
    }

    private static IEnumerator DoPlayCup()
    {
        // A one-second pause before the chosen cup is started.
        yield return new WaitForSeconds(1.0f);

        cupToBePlayed.PlayCup();
    }

    /// <summary>
    /// Below three children, the fitter is turned off and content gets the fixed minimum width with
    /// centred nodes. At three or more, nodes align left and the fitter sizes content to them.
    /// </summary>
    public void UpdateContentUI()
    {
        if(content.childCount < 3)
        {
            contentsizeFitter.enabled = false;

            horizontalLayoutGroup.childAlignment = TextAnchor.UpperCenter;

            content.sizeDelta = new Vector2(minWidthContent, content.sizeDelta.y);
        }
        else
        {
            horizontalLayoutGroup.childAlignment = TextAnchor.UpperLeft;

            contentsizeFitter.enabled = true;
        }
    }

    public bool isHaveMatchCup()
    {
        return cupMatchNodes.Count > 0;
    }
    /// <summary>
    /// Sets both highlights on every node, then clears the reward highlight on the first node only.
    /// The overlay background becomes invisible and its text half transparent.
    /// </summary>
    public void HightLightReward()
    {
        if(cupMatchNodes.Count <= 0)
        {
            Debug.LogError("Now cupMatchNodes == 0, check with isHaveMatchCup() before use");
            return;
        }

        foreach (CupMatchNode node in cupMatchNodes)
        {
            node.SetHighLightBlock(true);
            node.SetHighLightReward(true);
        }

        cupLobbyScreenStatusBGCanvas.alpha = 0;
        cupLobbyScreenStatusTextCanvas.alpha = 0.5f;

        if (cupMatchNodes[0] != null)
        {
            cupMatchNodes[0].SetHighLightReward(false);
        }
        else
        {
            Debug.LogError("cupMatchNodes[0] == null");
        }
    }

    /// <summary>
    /// Same as HightLightReward, including the overlay alphas, but with no exception for the first
    /// node.
    /// </summary>
    public void UnHighLightAll()
    {
        cupLobbyScreenStatusBGCanvas.alpha = 0;
        cupLobbyScreenStatusTextCanvas.alpha = 0.5f;

        foreach (CupMatchNode node in cupMatchNodes)
        {
            node.SetHighLightBlock(true);
            node.SetHighLightReward(true);
        }
    }

    /// <summary>
    /// Restores full overlay opacity and turns off every node's block highlight. Reward highlights
    /// are left as they are.
    /// </summary>
    public void DisableTutorialCupScreen()
    {
        cupLobbyScreenStatusBGCanvas.alpha = 1;
        cupLobbyScreenStatusTextCanvas.alpha = 1;

        foreach (CupMatchNode node in cupMatchNodes)
        {
            node.SetHighLightBlock(false);
        }
    }

    public static bool HasCurrentRewards()
    {
        return currentRewards != null;
    }
}
