/*
 * Drives the daily cup reward track: a scrolling field of numbered nodes, an emblem marking the
 * player's win position, a fog marker beyond the goal node, and claim and info overlays. Enabling
 * the component flags a refresh that Update performs once, rebuilding node indices and labels from
 * the first daily reward in the club data. OnCupLiveMatchFinish moves the emblem one node when
 * server progress is ahead of the display, and opens the claim overlay when the goal is reached.
 * Claiming calls the server, stores the returned reward data, plays a small or big reward
 * animation, then OnFinishedClaimedReward starts a new cycle from the current node.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CupDailyRewardsContent : MonoBehaviour
{
    [SerializeField]
    private CupEmblemNode emblem;

    [SerializeField]
    private FogObject fogGroup;


    [Header("Title")]
    [SerializeField]
    private TextMeshProUGUI cupDailyRewardText;

    [SerializeField]
    private TextMeshProUGUI youwinsText;


    /// <summary>
    /// เมื่อ User ได้รับ Reward ครบ จะเข้า ClaimPage ให้
    /// กดรับรางวัล แล้ว Refresh Page
    /// </summary>
    [Header("Claim Group")]
    [SerializeField]
    private RectTransform claimGroup;
    [SerializeField]
    private Button claimButton;
    [SerializeField]
    private CanvasGroup claimCanvas;


    [Header("Info Group")]
    [SerializeField]
    private RectTransform infoGroup;
    [SerializeField]
    private Button infoButton;
    [SerializeField]
    private CanvasGroup infoIconCanvas;
    [SerializeField]
    private CanvasGroup backIconCanvas;
    [SerializeField]
    private TextMeshProUGUI infoText;
    [SerializeField]
    private CanvasGroup infoCanvas;
    [SerializeField]
    private CanvasGroup infoTextCanvas;

    [Header("Tooltip")]
    [SerializeField]
    private CupRewardTooltip tooltip;

    [Header("RewardPop")]
    [SerializeField]
    private CupRewardPop rewardPop;

    [Header("Field")]
    [SerializeField]
    private CupFieldManage fields;

    [SerializeField]
    private RectTransform content_fields;

    [SerializeField]
    private Vector2 currentPos;

    [SerializeField]
    private int iCurrentNode;

    [SerializeField]
    private Vector2 targetMove;

    [Header("Instance")]
    [SerializeField]
    private CupRewardNode rewardNode;

    [Header("Tutorial")]
    [SerializeField]
    private TextMeshProUGUI tutorialYouwinsText;

    [SerializeField]
    private GameObject tutorialgroup;

    /// <summary>
    /// Read only in OnEnable, so a change takes effect the next time the object is enabled.
    /// </summary>
    public bool isRefreshOnOpenPage = true;

    /// <summary>
    /// Number of nodes relabelled and reset per layout pass, starting at rewardCycleStartNodeIndex.
    /// </summary>
    const int maxDisplayNode = 5;

    int rewardCycleStartNodeIndex;

    /// <summary>
    /// End node can be Big or Small Reward
    /// </summary>
    int rewardCycleEndNodeIndex;

    /// <summary>
    /// Set in OnEnable and consumed in Update, so the rebuild runs after Start has initialised the
    /// field and subscribed to its events.
    /// </summary>
    bool isRequiredToRefreshDisplayData;

    private void OnEnable()
    {
        if(isRefreshOnOpenPage)
        {
            isRequiredToRefreshDisplayData = true;
        }
        // Resets the info overlay to its closed state each time the page is enabled.
        InitInofPopup();
    }

    public void SetRefreshOnOpenPage(bool set)
    {
        isRefreshOnOpenPage = set;
    }

    private void Start()
    {
        fields.Init();
        // CreateInstance receives the serialized rewardNode before any refresh reassigns that
        // field to the goal node of the field.
        fields.CreateInstance(rewardNode);

        claimButton.onClick.AddListener(OnClaimReward);
        infoButton.onClick.AddListener(OnClickInofButton);
        emblem.OnMoveEnd += () => OnEmblemMoveEnd();
        emblem.OnMovePassNode += () => OnEmblemMovePass();
        fields.OnEndMove += () => OnEndMoveField();

        for (int i = 0; i < fields.GetMaxNode(); ++i)
        {
            // Copy of the loop variable so each click handler keeps its own node index; capturing
            // i directly would give every handler the final value.
            int iNode = i;
            fields.GetRewardNode(i).button.onClick.AddListener(() =>
            {
                Debug.Log("OnClick " + iNode);
                var clickedNode = fields.GetRewardNode(iNode);
                if (clickedNode.RewardType == CupRewardNode.TYPE.REWARD_NOTHING)
                    return;

                tooltip.SetReward(GetNodePos(iNode),
                               clickedNode.token,
                               clickedNode.money,
                               clickedNode.health,
                               clickedNode.morale,
                               clickedNode.rest);

                OnShowRewardInNode();
            });
        }

        var localizationManager = LocalizationManager.Instance;
        cupDailyRewardText.text = localizationManager.GetText(LocalizationKeys.Reward.cup_daily_title);
        infoText.text = localizationManager.GetText(LocalizationKeys.Reward.cup_daily_info);

        // The emblem sits at node 0 until the first refresh moves it to the current win position.
        emblem.InitNode(GetNodePos(0));
        emblem.SetEndTime(0.3f);
    }

    private void AssignRewardCycleNodeIndices()
    {
        var reward = GetCurrentDailyReward();

        // Node 0 means no position yet, so the current node is taken from the server's CurrentWin.
        // Otherwise the cycle start is derived backwards: iCurrentNode 7 with CurrentWin 2 and
        // WinsNeeded 5 gives start 5 and end 10.
        if (iCurrentNode == 0) // Start point
        {
            rewardCycleStartNodeIndex = 0;
            iCurrentNode = reward.CurrentWin;
            rewardCycleEndNodeIndex = reward.WinsNeeded;
            rewardNode = fields.GetRewardNode(rewardCycleEndNodeIndex);
        }
        else
        {
            rewardCycleStartNodeIndex = iCurrentNode - reward.CurrentWin;
            rewardCycleEndNodeIndex = rewardCycleStartNodeIndex + reward.WinsNeeded;
            rewardNode = fields.GetRewardNode(rewardCycleEndNodeIndex);

        }
    }

    private void RefreshDisplayDailyCupRewardData()
    {
        AssignRewardCycleNodeIndices();

        var reward = GetCurrentDailyReward();

        SetYourWinsText(UserManager.Instance.ClubData.CupDailyWin);
        // Positions the field at the cycle start index.
        fields.SetFieldPos(rewardCycleStartNodeIndex);

        // Only the five displayed nodes from the start are touched; the reward and fog are placed
        // only when the end index lies among them.
        for (int i = rewardCycleStartNodeIndex; i < (rewardCycleStartNodeIndex + maxDisplayNode); ++i)
        {
            var node = fields.GetRewardNode(i);
            int displayNodeNumber = GetNodeNumber(i);
            node.SetNum(displayNodeNumber);
            if (i != rewardCycleEndNodeIndex)
            {
                node.SetNodeAtStart(CupRewardNode.TYPE.REWARD_NOTHING);
            }
            else // last node
            {
                rewardNode.SetReward(reward.Tokens, reward.Cash, reward.HealthCards, reward.MoraleCards, reward.EnergyCards);
                var nodeType = GetDisplayRewardType(reward.RewardType);
                rewardNode.SetNodeAtStart(nodeType);

                // Fog sits one node past the goal.
                Vector2 fogPos = GetNodePos(i + 1);
                fogGroup.SetPos(fogPos);
            }
        }

        emblem.InitNode(GetNodePos(iCurrentNode));

        // A refresh that lands on the goal node opens the claim overlay straight away.
        if (iCurrentNode == rewardCycleEndNodeIndex)
        {
            OpenClaimPage();
        }


    }

    /// <summary>
    /// Labels each node with a win count relative to the current node: with CupDailyWin 12 and
    /// iCurrentNode 7, node 5 shows 10 and node 9 shows 14.
    /// </summary>
    private int GetNodeNumber(int nodeIndex)
    {
        var offsetNodeIndex = iCurrentNode - nodeIndex;
        return UserManager.Instance.ClubData.CupDailyWin - offsetNodeIndex;
    }

    private CupRewardNode.TYPE GetDisplayRewardType(CupRewardType cupRewardType)
    {
        switch (cupRewardType)
        {
            case CupRewardType.SmallDailyReward:
                return CupRewardNode.TYPE.REWARD_NORMAL;
            case CupRewardType.BigDailyReward:
                return CupRewardNode.TYPE.REWARD_BIG;
            // Unknown types render as a blank node after a warning.
            default:
                Debug.LogWarning($"CupDailyRewardContent: unable to {nameof(GetDisplayRewardType)}() from {nameof(CupRewardType)}: {cupRewardType}");
                return CupRewardNode.TYPE.REWARD_NOTHING;
        }
    }

    private void Update()
    {
        if (isRequiredToRefreshDisplayData)
        {
            RefreshDisplayDailyCupRewardData();
            isRequiredToRefreshDisplayData = false;
        }

    }

    void FixedUpdate()
    {

    }

    Vector2 GetNodePos(int iNode)
    {
        // Shifts field positions left by half the content width, the same offset MoveField passes
        // for fog and emblem.
        return fields.GetNodePosition(iNode) + new Vector2(-content_fields.rect.width / 2, 0);
    }

    void MoveField(int iNode)
    {
        fields.MoveToPoint(iNode);
        fields.SetControlFogAndEmblem(fogGroup, emblem, iNode, new Vector2(-content_fields.rect.width / 2, 0));
    }

    private void OnGUI()
    {
    }

    void OnEmblemMovePass()
    {
        Debug.Log("Emblem: I am Pass this Node! " + emblem.GetCurrentNode().ToString());
    }

    void OnEmblemMoveEnd()
    {
        Debug.Log("Emblem: I am here!");
    }

    DailyCupReward GetCurrentDailyReward()
    {
        var clubData = UserManager.Instance.ClubData;
        var rewards = clubData.DailyCupRewardData;
        // An empty list makes the indexer throw.
        return rewards[0]; // assume there is always a single Daily Cup Reward in the list.
    }

    /// <summary>
    /// Is called when completed Live-Match in CupMatch
    /// </summary>
    public void OnCupLiveMatchFinish()
    {
        var reward = GetCurrentDailyReward();
        // winNeed is what the server still requires and pathNeed what the display still shows; a
        // positive difference means a counted win the emblem has not walked yet. With end 10,
        // emblem at 7 and CurrentWin now 3 of 5, overPath is 1 and the emblem steps to 8; after a
        // match that adds no win, overPath is 0.
        int winNeed = reward.WinsNeeded - reward.CurrentWin; //win need for exchange reward
        int pathNeed = rewardCycleEndNodeIndex - iCurrentNode; //path need for reach goal
        SetYourWinsText(UserManager.Instance.ClubData.CupDailyWin);

        int overPath = pathNeed - winNeed;
        // Removed first so the handler is not attached twice, then re-added only when this step
        // reaches the goal, opening the claim overlay once the emblem arrives.
        emblem.OnMoveEnd -= OpenClaimPage;
        if (reward.CurrentWin == reward.WinsNeeded)
        {
            CupMatchesUI.SetEnabledPlayButtons(false);
        }
        // Only one node is advanced per call, whatever the size of overPath.
        if (overPath > 0)
        {
            iCurrentNode += 1;    //เดิน +1 จุด
            Vector2 pos = GetNodePos(iCurrentNode);
            if (rewardCycleEndNodeIndex == iCurrentNode)
            {

                emblem.OnMoveEnd += OpenClaimPage;
            }
            StartCoroutine(emblem.moveEmblem(pos));
        }
        else // Limit Reachline     
        {
            // With no node to walk, nothing moves here; CupContent receives the refresh-on-open
            // request instead.
            CupContent.Instance.SetRefreshDailyCupRewardOnOpenPage(true);
        }
    }

    private void OnClaimReward() // Is called when click claim button in claim popup.
    {
        Debug.Log($"{nameof(CupDailyRewardsContent)}: claim daily cup reward.");
        var reward = GetCurrentDailyReward();

        // The overlay closes and play buttons re-enable before the guard, so a failed check or a
        // failed request leaves the overlay closed.
        CloseClaimPage();

        if (reward.CurrentWin != reward.WinsNeeded)
        {
            Debug.LogError($"{nameof(CupDailyRewardsContent)}: fail to ClaimReward since user win does not match with winsNeeded for this reward: {reward.CurrentWin}-{reward.WinsNeeded}");
            return;
        }

        LoaderPopup.Show();

        NetworkController.Instance.ClaimCupDailyReward(reward.id,
            (success, data) =>
            {
                Debug.Log(success);
                Debug.Log(data);
                // On failure only the loader is hidden; reward data and the display stay
                // unchanged.
                if (!success)
                {
                    LoaderPopup.Hide();
                    return;

                }
                var userManager = UserManager.Instance;
                // The captured reward still holds the claimed values, which the animations and
                // analytics below use, while club data now holds the next reward.
                userManager.ClubData.DailyCupRewardData = NetworkResponseHelper.GetData<List<DailyCupReward>>(NetworkKeys.dailyCupRewardData, data);

                userManager.UpdateInAppItemsAmount(data, false);

                var feedData = NetworkResponseHelper.GetData<List<CupFeedEntry>>(NetworkKeys.feed, data);
                CupContent.Instance.SetFeedData(feedData);

                LoaderPopup.Hide();

                // Cup UI stays disabled until the chosen animation re-enables it.
                CupMatchesUI.SetEnabledAllUI(false);

                if (reward.RewardType == CupRewardType.SmallDailyReward)
                {
                    StartCoroutine(ClaimSmallDailyReward(reward));
                }
                else if (reward.RewardType == CupRewardType.BigDailyReward)
                {
                    StartCoroutine(ClaimBigDailyReward(reward));
                }
                else
                {
                    Debug.LogError($"{nameof(CupDailyRewardsContent)}: not supported {nameof(CupRewardType)}: {reward.RewardType}");
                }

                AnalyticManager.Instance.ClaimDailyRewards(reward.CurrentWin, reward.RewardType == CupRewardType.BigDailyReward, reward.HealthCards, reward.EnergyCards, reward.MoraleCards, reward.Cash, reward.Tokens);
                TopMenu.Instance.Menu.UpdateNotifications();
            }
        );
    }

    private IEnumerator ClaimSmallDailyReward(DailyCupReward reward)
    {
        var rewardPos = GetNodePos(iCurrentNode);
        PlayPopReward(rewardPos, reward.Tokens, reward.Cash, reward.HealthCards, reward.MoraleCards, reward.EnergyCards);

        // Waits for the pop animation before starting the fly-out from the pop's RectTransform.
        yield return new WaitForSeconds(rewardPop.GetTotalTime());

        TopMenu.Instance.StartUpdatingItemsAmount();
        var trans = rewardPop.GetComponent<RectTransform>();
        UIManager.inst.SetFlyObjects(trans, reward.Tokens, reward.Cash, reward.HealthCards, reward.MoraleCards, reward.EnergyCards);
        CupMatchesUI.SetEnabledAllUI(true);
        OnFinishedClaimedReward();
    }

    private IEnumerator ClaimBigDailyReward(DailyCupReward reward)
    {
        // Polls until an external popup may spawn; the loop re-checks after each wait.
        while (!UIManager.inst.IsSafeToSpawnExternalPopup())
            yield return new WaitUntil(() => UIManager.inst.IsSafeToSpawnExternalPopup());
        CupMatchesUI.SetEnabledAllUI(true);
        var popup = UIManager.inst.SpawnPopup("CupDailyRewardPopup") as CupDailyRewardPopup;
        popup.SetData(reward.Cash, reward.Tokens, reward.HealthCards, reward.MoraleCards, reward.EnergyCards);
        // The new cycle is laid out only after the player closes the popup.
        popup.SetOnClosedCallback(OnCupDailyRewardPopupClosed);
        popup.Play();
    }

    private void OnCupDailyRewardPopupClosed()
    {
        OnFinishedClaimedReward();
    }

    /// <summary>
    /// Starts the next cycle at the current node: the claimed node is blanked, the field moves to
    /// it, and the end becomes start plus the new WinsNeeded, so node 10 with WinsNeeded 5 gives
    /// end 15. Fog is moved later by OnEndMoveField when the field finishes moving.
    /// </summary>
    void OnFinishedClaimedReward()
    {
        // Read after the claim response replaced the club data, so these are the next cycle's
        // values.
        var reward = GetCurrentDailyReward();

        var node = fields.GetRewardNode(iCurrentNode);
        node.SetNodeAtStart(CupRewardNode.TYPE.REWARD_NOTHING);
        MoveField(iCurrentNode);
        rewardCycleStartNodeIndex = iCurrentNode;
        rewardCycleEndNodeIndex = reward.WinsNeeded + rewardCycleStartNodeIndex;
        rewardNode = fields.GetRewardNode(rewardCycleEndNodeIndex);

        for (int i = rewardCycleStartNodeIndex; i < (rewardCycleStartNodeIndex + maxDisplayNode); ++i)
        {
            var statusNode = fields.GetRewardNode(i);
            int displayNodeNumber = GetNodeNumber(i);
            statusNode.SetNum(displayNodeNumber);
            if (i != rewardCycleEndNodeIndex)
            {
                statusNode.SetNodeAtStart(CupRewardNode.TYPE.REWARD_NOTHING);
            }
            else // last node
            {
                rewardNode.SetReward(reward.Tokens, reward.Cash, reward.HealthCards, reward.MoraleCards, reward.EnergyCards);
                var nodeType = GetDisplayRewardType(reward.RewardType);
                rewardNode.SetNodeAtStart(nodeType);
            }
        }


    }

    private void OnEndMoveField()
    {
        // Places the fog one past the goal of the new cycle once the field scroll ends.
        Vector2 newFogPos = GetNodePos(rewardCycleEndNodeIndex + 1);
        fogGroup.MoveToTarget(newFogPos);
    }

    void OnShowRewardInNode()
    {
        tooltip.gameObject.SetActive(true);
    }

    #region InfoButton

    private void OnClickInofButton()
    {
        // isShowInfoPopup changes only when a tween ends, and the button stays non-interactable
        // while one runs, so toggles cannot overlap.
        if (isShowInfoPopup)
        {
            AnimStartHideInfoPopup();
        }
        else
        {
            AnimStartShowInfoPopup();
        }
    }

    #endregion

    #region ClaimGroup
    private void OpenClaimPage()
    {
        CupMatchesUI.SetEnabledPlayButtons(false);

        AnimStartShowClaimPopup();
    }

    private void CloseClaimPage()
    {
        CupMatchesUI.SetEnabledPlayButtons(true);
        AnimStartHideClaimPopup();
    }
    #endregion

    private void SetYourWinsText(int wins)
    {
        var localizationText = LocalizationManager.Instance.GetText(LocalizationKeys.Reward.cup_your_win);
        // The localized text is used as a format string with the win count as its first argument;
        // both the normal and tutorial labels get it so either can be shown.
        youwinsText.text = string.Format(localizationText, wins);
        tutorialYouwinsText.text = string.Format(localizationText, wins);
    }

    private void PlayPopReward(Vector2 pos, int token = 0, decimal money = 0, int health = 0, int morale = 0, int rest = 0)
    {
        rewardPop.gameObject.SetActive(true);
        rewardPop.SetPosition(pos);
        rewardPop.SetReward(token, money, health, morale, rest);
        rewardPop.Play();
    }

    #region ClaimAnim
    void AnimStartShowClaimPopup()
    {
        claimGroup.gameObject.SetActive(true);
        claimCanvas.alpha = 0f;
        // The claim button stays disabled until the fade-in completes.
        claimButton.interactable = false;
        // iTween calls the onupdate and oncomplete methods by name on this GameObject, so renaming
        // AnimPlayClaimPopup or AnimEndShowClaimPopup breaks the fade.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", .3f, "easetype", "linear", "onupdate", "AnimPlayClaimPopup", "oncomplete", "AnimEndShowClaimPopup", "oncompletetarget", gameObject));
    }

    void AnimStartHideClaimPopup()
    {
        claimCanvas.alpha = 1f;
        claimButton.interactable = false;
        iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", .3f, "easetype", "linear", "onupdate", "AnimPlayClaimPopup", "oncomplete", "AnimEndHideClaimPopup", "oncompletetarget", gameObject));
    }
    void AnimPlayClaimPopup(float alpha)
    {
        claimCanvas.alpha = alpha;
    }
    void AnimEndShowClaimPopup()
    {
        claimCanvas.alpha = 1f;
        claimButton.interactable = true;
    }
    void AnimEndHideClaimPopup()
    {
        claimCanvas.alpha = 0f;
        claimGroup.gameObject.SetActive(false);
    }
    #endregion

    #region InfoAnim

    [SerializeField]
    bool isShowInfoPopup;
    [SerializeField]
    RectTransform infoButtonRect;
    [SerializeField]
    Vector2 infoGroup_initsize;

    void InitInofPopup()
    {
        infoGroup.gameObject.SetActive(false);
        infoCanvas.alpha = 0f;
        infoIconCanvas.alpha = 1f;
        backIconCanvas.alpha = 0f;
        infoTextCanvas.alpha = 0f;
        infoButtonRect = infoButton.GetComponent<RectTransform>();
        // Collapsed size of the info group, which the show animation grows to the field content
        // size.
        infoGroup_initsize = new Vector2(80, 80);
        infoGroup.sizeDelta = infoGroup_initsize;
        isShowInfoPopup = false;

        backIconCanvas.gameObject.SetActive(false);
    }
    void AnimStartShowInfoPopup()
    {
        infoGroup.gameObject.SetActive(true);
        infoCanvas.alpha = 0f;
        infoIconCanvas.alpha = 1f;
        backIconCanvas.alpha = 0f;
        infoTextCanvas.alpha = 0f;
        infoButton.interactable = false;
        backIconCanvas.gameObject.SetActive(true);
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", .3f, "easetype", "linear", "onupdate", "AnimPlayShowInfoPopup", "oncomplete", "AnimEndShowInfoPopup", "oncompletetarget", gameObject));
    }
    void AnimStartHideInfoPopup()
    {
        infoCanvas.alpha = 1f;
        infoIconCanvas.alpha = 0f;
        backIconCanvas.alpha = 1f;
        infoTextCanvas.alpha = 1f;
        infoButton.interactable = false;
        backIconCanvas.gameObject.SetActive(true);
        iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", .3f, "easetype", "linear", "onupdate", "AnimPlayHideInfoPopup", "oncomplete", "AnimEndHideInfoPopup", "oncompletetarget", gameObject)); ;
    }
    void AnimPlayShowInfoPopup(float alpha)
    {
        infoCanvas.alpha = alpha;
        // The first half of the tween grows the group linearly from 80 by 80 to the content size,
        // so alpha 0.25 reaches halfway; the second half holds full size and fades the text to at
        // most 0.1, from (1 - 0.5) * 0.2, before AnimEndShowInfoPopup sets it to 1.
        if (alpha > 0.5f)
        {
            infoTextCanvas.alpha = (alpha - 0.5f) * 0.2f;
            infoGroup.sizeDelta = infoGroup_initsize + (content_fields.rect.size - infoGroup_initsize);

        }
        else
        {
            infoGroup.sizeDelta = infoGroup_initsize + ((content_fields.rect.size - infoGroup_initsize) * alpha * 2);
        }
    }

    /// <summary>
    /// Hiding only fades; size is not shrunk here, and the next show restarts growth from the
    /// collapsed size at alpha 0.
    /// </summary>
    void AnimPlayHideInfoPopup(float alpha)
    {
        infoCanvas.alpha = alpha;
        backIconCanvas.alpha = alpha;
        if (alpha > 0.5f)
        {
            infoTextCanvas.alpha = (alpha - 0.5f) * 0.2f;
        }
    }
    void AnimEndShowInfoPopup()
    {
        infoCanvas.alpha = 1f;
        infoIconCanvas.alpha = 0f;
        backIconCanvas.alpha = 1f;
        infoTextCanvas.alpha = 1f;
        isShowInfoPopup = true;
        infoButton.interactable = true;
        backIconCanvas.gameObject.SetActive(true);
    }
    void AnimEndHideInfoPopup()
    {
        infoCanvas.alpha = 0f;
        infoIconCanvas.alpha = 1f;
        backIconCanvas.alpha = 0f;
        infoTextCanvas.alpha = 0f;
        isShowInfoPopup = false;
        infoGroup.gameObject.SetActive(false);
        infoButton.interactable = true;

        backIconCanvas.gameObject.SetActive(false);
    }

    #endregion

    /// <summary>
    /// Shows either the regular or the tutorial wins label, whichever matches the tutorial group
    /// state.
    /// </summary>
    public void SetActiveTutorialGroup(bool isActive)
    {
        tutorialgroup.SetActive(isActive);

        youwinsText.gameObject.SetActive(!isActive);
        tutorialYouwinsText.gameObject.SetActive(isActive);
    }
}
