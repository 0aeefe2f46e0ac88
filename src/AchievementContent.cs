/*
 * Builds and scrolls the achievement list in a nested scroll view, reusing a pool of
 * AchievementNode objects under gridContent. Enabling the object runs PopulateAchievementList,
 * then UpdateAchievementList, then GotoTop, in that order. PopulateAchievementList fills nodes
 * from the sorted achievement data and the user's progress and status, putting completed
 * achievements last. UpdateAchievementList marks which of those completed nodes are in use as
 * stickers. GotoTop tweens the scroll position toward the first node, and each scroll change
 * decides whether the relocate button is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class AchievementContent : MonoBehaviour
{
    [SerializeField]
    private RectTransform gridContent;

    [SerializeField]
    private AchievementNode achievementObject;

    [SerializeField]
    private ScrollViewNested scrollView;

    [SerializeField]
    private UnityEngine.UI.Button relocateButton;

    [HeaderAttribute("For Check Value")]
    [SerializeField]
    private float _targetMatchPosition;

    [SerializeField]
    private RectTransform _targetMatchRect;

    private bool animationFlag = false;

    private List<AchievementNode> achievementNodeList = new List<AchievementNode>();

    private List<DataManager.AchievementData> completeAchievementList = new List<DataManager.AchievementData>();

    /// <summary>
    /// UpdateAchievementList indexes into nodes and completed entries that PopulateAchievementList
    /// has just written, so the order of these three calls matters.
    /// </summary>
    private void OnEnable()
    {
        PopulateAchievementList();
        UpdateAchievementList();
        GotoTop();
    }

    private void Start()
    {
        scrollView.onValueChanged.AddListener(a => { RelocateCheck(); });

        relocateButton.gameObject.SetActive(false);

        // The handler is added only when the event has no subscribers yet, so
        // PopulateAchievementList is not attached again if something is already listening.
        if (AchievementManager.Instance.onAchievemtsUpdate == null)
        {
            AchievementManager.Instance.onAchievemtsUpdate += PopulateAchievementList;
        }
    }

    /// <summary>
    /// Each run of consecutive same-Type achievements that are not yet completed gets one node,
    /// taken from its first entry by ID. Completed achievements get a node each, after those.
    /// Example: ID1 A, ID2 A, ID3 B completed, ID4 B gives node0=ID1, node1=ID4, node2=ID3.
    /// </summary>
    public void PopulateAchievementList()
    {
        completeAchievementList.Clear();

        List<DataManager.AchievementData> achievementDataList = Singleton<DataManager>.Instance.Achievements;
        Dictionary<int, int> achievementProgress = Singleton<UserManager>.Instance.UserData.AchievementProgressData;
        Dictionary<int, AchievementStatus> achievements = Singleton<UserManager>.Instance.UserData.Achievements;
        int itemCount = 0;
        int nodeCount = achievementNodeList.Count;
        AchievementType setType = AchievementType.None;

        // Sorts the DataManager's list itself by ID, so runs of the same Type depend on IDs of one
        // Type being adjacent.
        achievementDataList.Sort(IDCompare);

        foreach (var data in achievementDataList)
        {
            // Completed entries are set aside without updating setType, so they do not split a run
            // of their Type.
            if (achievements.ContainsKey(data.ID))
            {
                completeAchievementList.Add(data);
                continue;
            }

            if (setType != data.Type)
            {
                // nodeCount is read once, so after the first append this check holds on every
                // later write, and one node is appended each time, keeping itemCount a valid
                // index.
                if (itemCount >= nodeCount)
                {
                    AddAchievementNewItem();
                }

                achievementNodeList[itemCount].SetAchievementNodeData(
                    data,
                    achievementProgress.ContainsKey((int)data.Type) ? achievementProgress[(int)data.Type] : 0,
                    UpdateAchievementList);

                setType = data.Type;
                itemCount++;
            }
        }

        foreach (var data in completeAchievementList)
        {
            if (itemCount >= nodeCount)
            {
                AddAchievementNewItem();
            }

            achievementNodeList[itemCount].SetAchievementNodeData(
                data,
                achievementProgress.ContainsKey((int)data.Type) ? achievementProgress[(int)data.Type] : 0,
                UpdateAchievementList);

            itemCount++;
        }
    }

    private int IDCompare(DataManager.AchievementData x, DataManager.AchievementData y)
    {
        return x.ID.CompareTo(y.ID);
    }

    public void UpdateAchievementList()
    {
        // Completed achievements were written after the incomplete ones, so this starts at the
        // pool size minus the completed count and walks forward in the same order.
        var index = achievementNodeList.Count - completeAchievementList.Count;
        var stickerActiveSetting = Singleton<UserManager>.Instance.UserData.ActiveAchievementSticker;

        foreach (var data in completeAchievementList)
        {
            // A completed achievement is in use when its ID appears among the values of the active
            // sticker dictionary.
            achievementNodeList[index].SetInUse(stickerActiveSetting.ContainsValue(data.ID));
            index++;
        }
    }

    private void AddAchievementNewItem()
    {
        AchievementNode newNode = Instantiate(achievementObject);
        // Passing false keeps the prefab's local layout values instead of preserving its world
        // position under the grid.
        newNode.transform.SetParent(gridContent, false);
        newNode.transform.localScale = Vector3.one;
        achievementNodeList.Add(newNode);
    }

    public void GotoTop()
    {
        UpdateTargetPosition();
        animationFlag = true;
        // iTween calls the update and complete callbacks by method name on gameObject, so renaming
        // AnimateMatchRowScrollCallback or OnAnimationFinish stops the scroll or leaves
        // animationFlag set.
        iTween.ValueTo(
                gameObject,
                iTween.Hash("from", scrollView.verticalNormalizedPosition, "to", _targetMatchPosition, "time", 0.15f, "easetype", iTween.EaseType.easeOutCubic,
                    "onupdate", "AnimateMatchRowScrollCallback", "onupdatetarget", gameObject,
                    "oncomplete", "OnAnimationFinish", "oncompletetarget", gameObject));
    }

    private void AnimateMatchRowScrollCallback(float n)
    {
        scrollView.verticalNormalizedPosition = n;
    }

    private void OnAnimationFinish()
    {
        animationFlag = false;
        // The view has just been moved to the target, so the relocate button is hidden until a
        // later scroll moves the target out of view.
        relocateButton.gameObject.SetActive(false);

    }

    private void RelocateCheck()
    {
        if (!_targetMatchRect || animationFlag) return;

        var viewport = scrollView.viewport;
        var isOverlapped = viewport.OverlapsRect(_targetMatchRect);

        // The button appears only while the target node's rect is outside the viewport, offering a
        // way back to it.
        relocateButton.gameObject.SetActive(!isOverlapped);
    }

    private void UpdateTargetPosition()
    {
        // With no nodes the previous target values are kept.
        if (achievementNodeList.Count <= 0) return;
        var firstNode = achievementNodeList[0];
        // Unity's overloaded bool check treats a destroyed node as false; the target then becomes
        // the top (1) with no rect.
        if (!firstNode)
        {
            _targetMatchPosition = 1;
            _targetMatchRect = null;
            return;
        }

        float normalizedPos = GetNormalizedPosition(firstNode);

        _targetMatchPosition = normalizedPos;
        _targetMatchRect = firstNode.GetComponent<RectTransform>();
        // Snaps the scroll view to the target before GotoTop reads its current position.
        scrollView.verticalNormalizedPosition = _targetMatchPosition;
    }

    /// <summary>
    /// Example: scroll height 800 gives viewHeight 400; content 2000; item at y=-100 with height
    /// 100 gives offset 150. Then 1-150/1600=0.90625, plus 0.90625*400/2000 gives 1.0875, clamped
    /// to 1.
    /// </summary>
    private float GetNormalizedPosition(AchievementNode targetItem)
    {
        float viewHeight = scrollView.GetComponent<RectTransform>().rect.size.y * 0.5f;
        float contentHeight = gridContent.rect.size.y;

        float itemOffset = Mathf.Abs(gridContent.InverseTransformPoint(targetItem.transform.position).y);
        itemOffset += targetItem.GetComponent<RectTransform>().rect.size.y * 0.5f;

        float matchPosition = 1f - Mathf.Clamp01(itemOffset / (contentHeight - viewHeight));
        float relocatePosition = viewHeight / contentHeight;

        matchPosition += matchPosition * relocatePosition;
        matchPosition = Mathf.Clamp01(matchPosition);

        return matchPosition;
    }
}
