/*
 * Builds the scrollable league fixture list. Whenever the page is enabled it fetches fixture data.
 * A coroutine then fills or reuses the match rows and day header rows in tableGroup and styles
 * each row as live, ended or upcoming. It works out the scroll position of the player's next
 * match, rebuilds the layout, splits the rows into partitions for a ScrollRectOptimizer, and
 * animates the list to that position. Rows and headers are kept in matchRows and dayRows across
 * loads, and matchRows[i] always stands for matchListData[i], which UpdateRowType and
 * UpdateTargetMatchPosition depend on. isBusy stays true from LoadData until that chain ends or
 * the page is disabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeagueMatchContent : MonoBehaviour
{
    [SerializeField]
    private GameObject weekRow;

    [SerializeField]
    private LeagueMatchRowNode matchRow;

    [SerializeField]
    private RectTransform tableGroup;

    [SerializeField]
    private RectTransform noMatchContent;

    [SerializeField]
    private Button relocateButton;

    [SerializeField]
    private ScrollViewNested scrollView;
    
    List<MatchData> matchListData;
    List<LeagueMatchRowNode> matchRows = new List<LeagueMatchRowNode>();
    private List<TextMeshProUGUI> dayRows = new List<TextMeshProUGUI>();

    private bool isBusy;
    /// <summary>
    /// Set in Start and cleared in OnDestroy, so Instance is null before the first Start and after
    /// destruction.
    /// </summary>
    private static LeagueMatchContent instance;
    private bool callUpdateTargetMatchPositionOnceNextUpdate;
    ScrollRectOptimizer scrollRectOptimizer;
    public static LeagueMatchContent Instance => instance;
    public bool IsBusy => isBusy;

    /// <summary>
    /// Normalized vertical scroll value (1 is the top) of the player's next match; it is 1 when no
    /// such match is found.
    /// </summary>
    float _targetMatchPosition;
    /// <summary>
    /// Row of the player's next match; RelocateCheck does nothing while it is null.
    /// </summary>
    RectTransform _targetMatchRect;

    void OnEnable()
    {
        // The empty-state panel shows when the club has no Competitives dictionary or has no
        // League entry in it.
        noMatchContent.gameObject.SetActive(!SeasonStarted());
        LoadData();
    }

    void OnDisable()
    {
        // Disabling drops the partitions and stops any population chain that is still running, so
        // a later OnEnable starts over from LoadData.
        scrollRectOptimizer?.ClearPartitions();
        StopAllCoroutines();
        isBusy = false;
    }

    void Start()
    {
        instance = this;
        // Every scroll movement re-checks whether the target row is still in view.
        scrollView.onValueChanged.AddListener((a) => { RelocateCheck(); });
        relocateButton.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        instance = null;
    }

    void ProcessScrollRectOptimizer()
    {
        // The optimizer is created once and reused; its partitions are cleared and rebuilt on
        // every load.
        if (scrollRectOptimizer == null)
            scrollRectOptimizer = new ScrollRectOptimizer(this.scrollView, 5);
        scrollRectOptimizer.ClearPartitions();

        int childCount = tableGroup.childCount;
        for (int i = 0; i < childCount; i++)
        {
            var child = tableGroup.GetChild(i);
            // Only active direct children are added, so rows and headers hidden for days before
            // the club was founded are left out of the partitions.
            if (!child.gameObject.activeSelf) continue;
            var rect = child.GetComponent<RectTransform>();
            scrollRectOptimizer.AddMember(rect);
        }
        scrollRectOptimizer.CalculatePartitionsBoundingBox();
    }

    void LoadData()
    {
        isBusy = true;
        Singleton<MatchDataManager>.Instance.GetFixture(TutorialManager.Instance.ShowTutorialMatch, (isShowTutorial, fixtureData) =>
        {
            // Unity cannot start a coroutine on an inactive object, so a result that arrives after
            // the page was hidden is dropped.
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogWarning("LeagueMatchContent: unable to PopulateData from backend because the page is inactive.");
                return;
            }

            StartCoroutine(LoadDataAfterGetFixture(fixtureData));
        });
    }

    /// <summary>
    /// The steps must run in this order. Match rows have to exist before the headers, because each
    /// header's sibling index counts the rows already placed. UpdateRowType indexes matchRows by
    /// fixture index. The frame waits and forced rebuilds let the layout settle before positions
    /// are measured, the optimizer partitions rows at their final places, and GotoCurrentMatch uses
    /// the position worked out just before it.
    /// </summary>
    IEnumerator LoadDataAfterGetFixture(FixtureData fixtureData)
    {
        matchListData = fixtureData.LeagueFixture;
        yield return StartCoroutine(PopulateMatchRowCoroutine());
        yield return StartCoroutine(PopulateDayRowCoroutine());
        UpdateRowType();
        yield return null;
        UpdateTargetMatchPosition();
        yield return null;
        LayoutRebuilder.ForceRebuildLayoutImmediate(scrollView.GetComponent<RectTransform>());
        yield return null;
        ProcessScrollRectOptimizer();
        yield return null;
        GotoCurrentMatch();
        isBusy = false;
    }

    /// <summary>
    /// Spreads the work over frames with a cost budget of 6 per frame: each new header costs 2 and
    /// each activate or reorder costs 0.3. With three new headers the cost runs 2, 2.3, 4.3, 4.6
    /// and then 6.6, so the coroutine yields right after the third one is created.
    /// </summary>
    public IEnumerator PopulateDayRowCoroutine()
    {
        float currentActionScore = 0f;
        int maximumActionScorePerFrame = 6;
        float scoreForInstantiate = 2f;
        float scoreForSetSiblingOrActive = .3f;

        int currentDay = 0;
        for (int i = 0; i < matchListData.Count; i++)
        {
            DateTime matchDateTime = matchListData[i].Time.ToLocalTime().Date;
            // Each new local date starts a header; headers are labelled by their index, not by date.
            bool isNewDay = i == 0 || matchDateTime != matchListData[i - 1].Time.ToLocalTime().Date;
            if (isNewDay)
            {
                // Headers left from earlier loads are reused, and a new one is created only when
                // the day count passes the size of the pool.
                if (currentDay > dayRows.Count - 1)
                {
                    Transform weekRowGO = Instantiate(weekRow).transform;
                    TextMeshProUGUI weekRowTxt = weekRowGO.GetComponentInChildren<TextMeshProUGUI>();
                    weekRowGO.SetParent(tableGroup, false);

                    // The label fills the localized day format with the day's position, so the
                    // third distinct date gets 3.
                    weekRowTxt.text = string.Format(Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Time.day), currentDay + 1);
                    dayRows.Add(weekRowTxt);

                    currentActionScore += scoreForInstantiate;
                    if (currentActionScore >= maximumActionScorePerFrame)
                    {
                        yield return null;
                        currentActionScore = 0f;
                    }
                }

                // Headers for days before the club was founded stay hidden, as their match rows do;
                // a reused header is set again.
                bool isDayAfterRegister = matchListData[i].Time.ToUniversalTime() > Singleton<UserManager>.Instance.ClubData.FoundedDate.ToUniversalTime();
                dayRows[currentDay].transform.parent.gameObject.SetActive(isDayAfterRegister);
                // The rows are already in place, so header k goes just before match i at index i +
                // k. For fresh headers with matches dated D1, D1, D2, the first header moves to
                // index 0. The second is appended after the rows and moved to index 2 + 1 = 3,
                // just before the third match.
                dayRows[currentDay].transform.parent.SetSiblingIndex(i + currentDay);
                currentDay++;
                currentActionScore += scoreForSetSiblingOrActive;
                if (currentActionScore >= maximumActionScorePerFrame)
                {
                    yield return null;
                    currentActionScore = 0f;
                }
            }
        }

        for (int i = 0; i < currentDay; i++)
        {
            // This activates the text object itself; days before the club's founding are hidden on
            // the parent above.
            dayRows[i].gameObject.SetActive(true);
            currentActionScore += scoreForSetSiblingOrActive;
            if (currentActionScore >= maximumActionScorePerFrame)
            {
                yield return null;
                currentActionScore = 0f;
            }
        }
        // Pooled headers beyond today's day count are hidden when the fixture has fewer days than
        // an earlier load.
        for (int i = currentDay; i < dayRows.Count; i++)
        {
            dayRows[i].transform.parent.gameObject.SetActive(false);
            currentActionScore += scoreForSetSiblingOrActive;
            if (currentActionScore >= maximumActionScorePerFrame)
            {
                yield return null;
                currentActionScore = 0f;
            }
        }
    }

    /// <summary>
    /// Does the same as PopulateDayRowCoroutine in a single frame, with no cost budget.
    /// </summary>
    public void PopulateDayRow()
    {
        int currentDay = 0;
        for (int i = 0; i < matchListData.Count; i++)
        {
            DateTime matchDateTime = matchListData[i].Time.ToLocalTime().Date;
            bool isNewDay = i == 0 || matchDateTime != matchListData[i - 1].Time.ToLocalTime().Date;
            if (isNewDay)
            {
                if (currentDay > dayRows.Count - 1)
                {
                    Transform weekRowGO = Instantiate(weekRow).transform;
                    TextMeshProUGUI weekRowTxt = weekRowGO.GetComponentInChildren<TextMeshProUGUI>();
                    weekRowGO.SetParent(tableGroup, false);

                    weekRowTxt.text = string.Format(Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Time.day), currentDay + 1);
                    dayRows.Add(weekRowTxt);
                }

                // Headers for days before the club was founded stay hidden, as their match rows do;
                // a reused header is set again.
                bool isDayAfterRegister = matchListData[i].Time.ToUniversalTime() > Singleton<UserManager>.Instance.ClubData.FoundedDate.ToUniversalTime();
                dayRows[currentDay].transform.parent.gameObject.SetActive(isDayAfterRegister);
                dayRows[currentDay].transform.parent.SetSiblingIndex(i + currentDay);
                currentDay++;
            }
        }

        for (int i = 0; i < currentDay; i++)
        {
            dayRows[i].gameObject.SetActive(true);
        }
        for (int i = currentDay; i < dayRows.Count; i++)
        {
            dayRows[i].transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Uses a per-frame budget of 12: rebinding a pooled row costs 0.5, creating one costs 3, and
    /// toggling one costs 0.3. Four newly created rows reach 12 and cause a yield. It yields once
    /// at the start before any work.
    /// </summary>
    public IEnumerator PopulateMatchRowCoroutine()
    {
        yield return null;
        float currentActionScore = 0f;
        int maximumActionScorePerFrame = 12;
        float scoreForSetMatchRowData = 0.5f;
        int scoreForInstantiateMatchRowData = 3;
        float scoreForSetActiveMatchRow = .3f;

        int count = 0;
        int amount = matchRows.Count;
        foreach (var matchdata in matchListData)
        {
            if (count < amount)
            {
                // A reused row gets only its common data here; its live, ended or upcoming styling
                // is applied later by UpdateRowType.
                matchRows[count].SetCommonDataMatchRow(matchdata);
                currentActionScore += scoreForSetMatchRowData;
            }
            else
            {
                var newItem = addLeagueMatchRowNewItem(matchdata);
                matchRows.Add(newItem);
                currentActionScore += scoreForInstantiateMatchRowData;
            }
            count++;
            if (currentActionScore >= maximumActionScorePerFrame)
            {
                yield return null;
                currentActionScore = 0f;
            }
        }

        for (int i = 0; i < count; i++)
        {
            // Both times are compared in UTC; matches at or before the club's founding time stay
            // hidden.
            bool isDayAfterRegister = matchListData[i].Time.ToUniversalTime() > Singleton<UserManager>.Instance.ClubData.FoundedDate.ToUniversalTime();
            matchRows[i].gameObject.SetActive(isDayAfterRegister);
            currentActionScore += scoreForSetActiveMatchRow;
            if (currentActionScore >= maximumActionScorePerFrame)
            {
                yield return null;
                currentActionScore = 0f;
            }
        }
        // Pooled rows beyond the current fixture length are hidden, not destroyed.
        for (int i = count; i < matchRows.Count; i++)
        {
            matchRows[i].gameObject.SetActive(false);
            currentActionScore += scoreForSetActiveMatchRow;
            if (currentActionScore >= maximumActionScorePerFrame)
            {
                yield return null;
                currentActionScore = 0f;
            }
        }
    }

    /// <summary>
    /// Does the same as PopulateMatchRowCoroutine in a single frame.
    /// </summary>
    public void PopulateMatchRow()
    {
        int count = 0;
        int amount = matchRows.Count;
        foreach (var matchdata in matchListData)
        {
            if (count < amount)
            {
                matchRows[count].SetCommonDataMatchRow(matchdata);
            }
            else
            {
                var newItem = addLeagueMatchRowNewItem(matchdata);
                matchRows.Add(newItem);
            }
            count++;
        }

        for (int i = 0; i < count; i++)
        {
            bool isDayAfterRegister = matchListData[i].Time.ToUniversalTime() > Singleton<UserManager>.Instance.ClubData.FoundedDate.ToUniversalTime();
            matchRows[i].gameObject.SetActive(isDayAfterRegister);
        }
        for (int i = count; i < matchRows.Count; i++)
            matchRows[i].gameObject.SetActive(false);
    }

    public void UpdateRowType()
    {
        for (int i = 0; i < matchListData.Count; i++)
        {
            // Live is checked before ended, so a match flagged as both is shown as live. Rows
            // beyond the fixture length are left untouched.
            if (matchListData[i].IsLive)
            {
                matchRows[i].SetNowPlayingMatch();
            }
            else if (matchListData[i].MatchEnded)
            {
                matchRows[i].SetPassMatch(matchListData[i]);
            }
            else
            {
                matchRows[i].SetNormalMatch(matchListData[i]);
            }
        }
    }

    LeagueMatchRowNode addLeagueMatchRowNewItem(MatchData matchdata)
    {
        LeagueMatchRowNode newnode = Instantiate(matchRow);
        // Parenting with worldPositionStays false, then resetting position and scale, keeps the
        // prefab's world transform from leaking into the layout.
        newnode.transform.SetParent(tableGroup, false);
        newnode.transform.localPosition = Vector3.zero;
        newnode.transform.localScale = Vector3.one;
        newnode.SetCommonDataMatchRow(matchdata);
        return newnode;
    }
    public void GotoCurrentMatch()
    {
        // animationFlag keeps RelocateCheck from toggling the button while the tween drives the
        // scroll. iTween calls the two named methods on this object for each step and at the end,
        // tweening from the current position to the target over 0.15 seconds.
        animationFlag = true;
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", scrollView.verticalNormalizedPosition,
            "to", _targetMatchPosition,
            "time", 0.15f,
            "easetype", iTween.EaseType.easeOutCubic,
            "onupdate", "AnimateMatchRowScrollCallback",
            "onupdatetarget", gameObject,
            "oncomplete", "OnAnimationFinish",
            "oncompletetarget", gameObject));
    }

    void AnimateMatchRowScrollCallback(float n)
    {
        scrollView.verticalNormalizedPosition = n;
    }
    bool animationFlag;

    void OnAnimationFinish()
    {
        animationFlag = false;
    }

    void RelocateCheck()
    {
        // With no upcoming match of the player's, or during the tween, the button keeps its
        // current state.
        if (!_targetMatchRect || animationFlag) return;

        RectTransform viewport = scrollView.viewport;
        bool overlaps = viewport.OverlapsRect(_targetMatchRect);

        // The button shows exactly when the target row does not overlap the viewport.
        relocateButton.gameObject.SetActive(!overlaps);
    }

    void UpdateTargetMatchPosition()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(tableGroup);
        if (matchRows.Count <= 0) return;
        DateTime now = DateTime.UtcNow;
        var userClubData = Singleton<UserManager>.Instance.ClubData;
        // Picks the first fixture entry, in list order, whose time is later than UTC now and in
        // which the player's club plays home or away.
        int matchIndex = matchListData.FindIndex(item => item.Time > now && (item.HomeClub.ID == userClubData.ID || item.AwayClub.ID == userClubData.ID));
        LeagueMatchRowNode targetItem = matchIndex >= 0 ? matchRows[matchIndex] : null;

        if (!targetItem)
        {
            // With no upcoming match of the player's, the target is the top of the list.
            _targetMatchPosition = 1;
            _targetMatchRect = null;
            return;
        }

        _targetMatchPosition = GetNormalizedPosition(targetItem);
        _targetMatchRect = targetItem.GetComponent<RectTransform>();

        // Jumps there at once; GotoCurrentMatch later tweens from the current value to this same
        // value.
        scrollView.verticalNormalizedPosition = _targetMatchPosition;
    }

    /// <summary>
    /// Converts the row's depth in the content into a scroll value. Take a scroll view 800 tall
    /// (half is 400), content 3000 tall, and a row 100 tall at local y -1000. Then y = 1050, and 1
    /// - 1050 / 2600 ≈ 0.596. The correction is 400 / 3000 ≈ 0.133, giving 0.596 × 1.133 ≈ 0.676
    /// after clamping. The half height comes from the scroll view's own rect, not from its
    /// viewport.
    /// </summary>
    float GetNormalizedPosition(LeagueMatchRowNode targetItem)
    {
        float viewportHalfHeight = scrollView.GetComponent<RectTransform>().rect.size.y * .5f;
        float contentHeight = tableGroup.rect.size.y;

        float y = Mathf.Abs(tableGroup.InverseTransformPoint(targetItem.transform.position).y);
        y += targetItem.GetComponent<RectTransform>().rect.size.y * .5f;
        float normalizedPosition = 1f - Mathf.Clamp01(y / (contentHeight - viewportHalfHeight));
        float error = viewportHalfHeight / contentHeight;
        normalizedPosition += normalizedPosition * error;
        normalizedPosition = Mathf.Clamp01(normalizedPosition);
        return normalizedPosition;
    }

    bool SeasonStarted()
    {
        // The season counts as started only when the club's competitive data holds a League entry.
        return Singleton<UserManager>.Instance.ClubData.Competitives != null && Singleton<UserManager>.Instance.ClubData.Competitives.ContainsKey(CompetitiveType.League);
    }

    void Update()
    {
        // The optimizer toggles rows only after ProcessScrollRectOptimizer has worked out the
        // partition boxes.
        if (scrollRectOptimizer != null && scrollRectOptimizer.IsPartitionBoundingBoxCalculated)
        {
            scrollRectOptimizer.UpdateSetActiveOrInActiveMembers();
        }
    }
}
