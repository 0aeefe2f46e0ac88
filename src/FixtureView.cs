/*
 * Builds and keeps up a scrolling list of match rows with week headers, then scrolls it to the
 * first upcoming match. UpdateData, or UpdateDataCoroutine, sorts MatchList by time, grows or
 * hides pooled MatchRow objects and week header objects under Container, fills each row according
 * to Type, rebuilds layout and sets the scroll target. Most other members depend on the mapRow,
 * matchRows and weekRows state that this pass leaves, so it must run first. Update polls match
 * state once per second and drives the ScrollRectOptimizer. Row callbacks open a preview, a
 * report, the live page or a time picker, and a shared handler undoes the picker's wiring when it
 * closes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class FixtureView : MonoBehaviour
{
    /// <summary>
    /// Chooses the per-row setup in FillData. NowPlaying also turns off the live, passed and normal
    /// state block in FillData and the rebuild of ended matches in Update.
    /// </summary>
    public enum FixtureType
    {
        MyFixture,
        FriendFixture,
        NowPlaying,
    }

    /// <summary>
    /// Sorted in place by UpdateData, after which MatchList[i] is shown by matchRows[i].
    /// UpdateMatch writes replacements back by that same index.
    /// </summary>
    public List<MatchData> MatchList;
    public FixtureType Type;
    public RectTransform Container;
    public Button RelocateBtn;
    public RectTransform NoMatchContent;

    /// <summary>
    /// Filled from this GameObject when no value is set. Its viewport and rect sizes feed the
    /// relocate check and the position maths.
    /// </summary>
    ScrollViewNested scrollView;
    /// <summary>
    /// Normalized vertical scroll position of the target row, where 1 is the top. It is 1 when no
    /// upcoming match exists.
    /// </summary>
    float _targetMatchPosition;
    /// <summary>
    /// Null when there is no upcoming match, which makes RelocateCheck return without changing the
    /// button.
    /// </summary>
    RectTransform _targetMatchRect;
    /// <summary>
    /// Holds only rows whose match is not before the club's founded date. Every row callback reads
    /// its MatchData from here.
    /// </summary>
    readonly Dictionary<MatchRow, MatchData> mapRow = new Dictionary<MatchRow, MatchData>();
    /// <summary>
    /// Row pool that only grows. Surplus rows are hidden and dropped from mapRow, not destroyed.
    /// </summary>
    readonly List<MatchRow> matchRows = new List<MatchRow>();
    /// <summary>
    /// Week header texts, indexed by week number. Each text sits on a child of the header object,
    /// so its parent is the object that is moved and shown.
    /// </summary>
    readonly List<TextMeshProUGUI> weekRows = new List<TextMeshProUGUI>();
    readonly bool isTimeEditAllowed;
    /// <summary>
    /// Static, so it is shared by every FixtureView. A row press in any view closes a picker opened
    /// from another.
    /// </summary>
    static bool isTimePickerActive;
    /// <summary>
    /// Countdown in seconds to the next state poll. It starts at 0, so the first Update polls at
    /// once.
    /// </summary>
    float checkNowPlayingUpdateDelay;
    /// <summary>
    /// Created or reset by ScrollRectOptimizer.InitializeScrollRectOptimizer through ref at the end
    /// of each data pass. It stays null until then.
    /// </summary>
    ScrollRectOptimizer scrollRectOptimizer;

    /// <summary>
    /// Falls back to the ScrollViewNested on this object and its content. From then on every scroll
    /// change runs RelocateCheck.
    /// </summary>
    void Start()
    {
        if (!scrollView) scrollView = GetComponent<ScrollViewNested>();
        if (!Container) Container = scrollView.content;
        scrollView.onValueChanged.AddListener(a => RelocateCheck());
        RelocateBtn.gameObject.SetActive(false);

        // Paired with the removal in OnDestroy, so the manager drops its reference to this
        // component.
        LocalizationManager.Instance.OnLanguageChange += UpdateText;
    }

    void OnDestroy()
    {
        LocalizationManager.Instance.OnLanguageChange -= UpdateText;
    }

    void Update()
    {
        // Throttles the poll to once per second. Example: at 60 fps about 60 frames only count
        // down between polls.
        if (checkNowPlayingUpdateDelay <= 0)
        {
            checkNowPlayingUpdateDelay = 1f;

            // UpdateData rewrites mapRow through FillData, so the loop breaks right after calling
            // it rather than go on enumerating a changed dictionary.
            foreach (var item in mapRow)
            {
                // A match that became live is switched to NowPlaying without a full rebuild.
                if (item.Value.IsLive && item.Key.State != MatchRow.MatchRowState.NowPlaying)
                {
                    item.Key.SetNowPlaying();
                }
                else if (Type != FixtureType.NowPlaying && item.Value.MatchEnded && item.Key.State == MatchRow.MatchRowState.NowPlaying)
                {
                    // A match that ended while its row still shows NowPlaying needs a full rebuild
                    // so FillData can give it scores and winner labels. The NowPlaying view is
                    // left out because NowPlayingSetup keeps every row there in that state.
                    UpdateData();
                    break;
                }
            }
        }
        else
        {
            // Uses unscaled time, so a timeScale of 0 does not stop the polling.
            checkNowPlayingUpdateDelay -= Time.unscaledDeltaTime;
        }

        // Once partitions exist, the optimizer toggles members by visibility on every frame.
        if (scrollRectOptimizer != null && scrollRectOptimizer.IsPartitionBoundingBoxCalculated)
            scrollRectOptimizer.UpdateSetActiveOrInActiveMembers();
    }

    /// <summary>
    /// Count of week headers in use after the last PopulateWeekRow. Headers beyond it are pooled
    /// and hidden.
    /// </summary>
    private int _totalWeek;
    /// <summary>
    /// Relocalizes only the headers in use. The "week" template is formatted with the 1-based week
    /// number, so index 2 becomes week 3.
    /// </summary>
    void UpdateText()
    {
        for (int i = 0; i < _totalWeek; i++)
        {
            weekRows[i].text = string.Format(LocalizationManager.Instance.GetText("week"), i + 1);
        }
    }

    /// <summary>
    /// Tweens to the target position over 0.15 s. The scroll view is disabled so dragging cannot
    /// fight the tween. animationFlag stops RelocateCheck from toggling the button on each tween
    /// step. iTween finds both callbacks by their method names, so renaming them breaks the
    /// animation.
    /// </summary>
    public void GotoCurrentMatch()
    {
        animationFlag = true;
        scrollView.enabled = false;
        iTween.ValueTo(gameObject, iTween.Hash("from", scrollView.verticalNormalizedPosition,
                                               "to", _targetMatchPosition,
                                               "time", 0.15f,
                                               "easetype", iTween.EaseType.easeOutCubic,
                                               "onupdate", "AnimateMatchRowScrollCallback",
                                               "onupdatetarget", gameObject,
                                               "oncomplete", "OnAnimationFinish",
                                               "oncompletetarget", gameObject));
    }

    /// <summary>
    /// Receives the interpolated value from iTween on each tween frame.
    /// </summary>
    void AnimateMatchRowScrollCallback(float n)
    {
        scrollView.verticalNormalizedPosition = n;
    }

    /// <summary>
    /// Set only while a GotoCurrentMatch tween runs, and cleared together with re-enabling the
    /// scroll view.
    /// </summary>
    bool animationFlag;
    void OnAnimationFinish()
    {
        scrollView.enabled = true;
        animationFlag = false;
    }

    /// <summary>
    /// Shows the relocate button only when OverlapsRect reports that the viewport no longer
    /// overlaps the target row. It does nothing without a target or during a tween.
    /// </summary>
    void RelocateCheck()
    {
        if (!_targetMatchRect || animationFlag)
            return;

        var viewportRect = scrollView.viewport;
        var overlapsTarget = viewportRect.OverlapsRect(_targetMatchRect);
        RelocateBtn.gameObject.SetActive(!overlapsTarget);
    }

    /// <summary>
    /// Picks the first mapRow entry, in enumeration order, whose match time is later than now. That
    /// row's normalized position and rect become the scroll target.
    /// </summary>
    private void UpdateTargetMatchPosition()
    {

        var currentTime = DateTime.UtcNow;
        var targetItem = mapRow.Where(item => item.Value.Time > currentTime)
                               .Select(item => item.Key)
                               .FirstOrDefault();

        // MatchRow is a Unity object, so this also catches a destroyed row. With no upcoming match
        // the list sits at the top and has no relocate target.
        if (!targetItem)
        {
            _targetMatchPosition = 1f;
            _targetMatchRect = null;
        }
        else
        {
            _targetMatchPosition = GetNormalizedPosition(targetItem);
            _targetMatchRect = targetItem.GetComponent<RectTransform>();
        }

    }

    /// <summary>
    /// Maps a row to a normalized scroll position that places it roughly mid-view. The row's
    /// distance from the content top is taken as the absolute local y plus half the row height,
    /// then divided by the content height less half the viewport. Example: viewport 800, content
    /// 2000, local y -900, row height 100 gives 950/1600 = 0.59375, so n = 0.40625. The offset
    /// 400/2000 = 0.2 lifts n by 0.08125 to 0.4875. The result is clamped to 0..1.
    /// </summary>
    private float GetNormalizedPosition(MatchRow targetItem)
    {
        float viewportHalfHeight = (scrollView.GetComponent<RectTransform>().rect.size.y) * 0.5f;
        float contentSizeY = Container.rect.size.y;

        float rowCentreFromTop = Mathf.Abs(Container.InverseTransformPoint(targetItem.transform.position).y);
        rowCentreFromTop += targetItem.GetComponent<RectTransform>().rect.size.y * 0.5f;

        float n = 1f - Mathf.Clamp01(rowCentreFromTop / (contentSizeY - viewportHalfHeight));
        float checkpointOffset = viewportHalfHeight / contentSizeY;
        n += n * checkpointOffset;

        n = Mathf.Clamp01(n);
        return n;
    }

    /// <summary>
    /// Finds the row by match ID. The predicate also stores the new data into MatchList at the
    /// row's pool index, which relies on matchRows and MatchList being index-aligned. Only the date
    /// text and mapRow are refreshed, not the row state or scores.
    /// </summary>
    public void UpdateMatch(MatchData matchData)
    {
        var matchRow = mapRow.FirstOrDefault(item =>
        {
            if (item.Value.ID != matchData.ID)
                return false;

            MatchList[matchRows.IndexOf(item.Key)] = matchData;

            return true;
        }).Key;

        matchRow.SetDateTimeText(matchData.Time.ToLocalTime());
        mapRow[matchRow] = matchData;
    }

    /// <summary>
    /// The order matters. Sorting comes before populating because rows pair with MatchList by
    /// index. Week headers come after rows so sibling indices are final. Layout is rebuilt before
    /// UpdateTargetMatchPosition because GetNormalizedPosition reads rect sizes and positions.
    /// </summary>
    public void UpdateData()
    {
        if (!scrollView) scrollView = GetComponent<ScrollViewNested>();
        // The placeholder is hidden when the club has a league entry, whatever the match count.
        ShowNoMatch(SeasonStarted());
        MatchList.Sort((firstMatch, secondMatch) => firstMatch.Time.CompareTo(secondMatch.Time));
        PopulateMatchRow();
        PopulateWeekRow();
        FillData();

        LayoutRebuilder.ForceRebuildLayoutImmediate(scrollView.GetComponent<RectTransform>());
        UpdateTargetMatchPosition();
        scrollView.verticalNormalizedPosition = _targetMatchPosition;
        RelocateBtn.gameObject.SetActive(false);

        // Runs last so the optimizer sees the final layout and row set.
        ScrollRectOptimizer.InitializeScrollRectOptimizer(ref scrollRectOptimizer, scrollView, Container, false);
    }

    /// <summary>
    /// Same pass as UpdateData, but rows are created over several frames. The extra yields give
    /// layout a frame before the position is read and applied. Callers must run it with
    /// StartCoroutine.
    /// </summary>
    public IEnumerator UpdateDataCoroutine()
    {
        if (!scrollView) scrollView = GetComponent<ScrollViewNested>();
        ShowNoMatch(SeasonStarted());
        MatchList.Sort((firstMatch, secondMatch) => firstMatch.Time.CompareTo(secondMatch.Time));
        yield return StartCoroutine(PopulateMatchRowCoroutine());
        PopulateWeekRow();
        FillData();
        yield return null;

        LayoutRebuilder.ForceRebuildLayoutImmediate(scrollView.GetComponent<RectTransform>());
        UpdateTargetMatchPosition();
        yield return null;

        scrollView.verticalNormalizedPosition = _targetMatchPosition;
        yield return null;

        RelocateBtn.gameObject.SetActive(false);


        ScrollRectOptimizer.InitializeScrollRectOptimizer(ref scrollRectOptimizer, scrollView, Container, false);
    }

    /// <summary>
    /// Rebuilds the optimizer's partitions from Container's active children only, so hidden pooled
    /// rows and headers are left out.
    /// </summary>
    void ProcessScrollRectOptimizer()
    {
        if (scrollRectOptimizer == null)
            scrollRectOptimizer = new ScrollRectOptimizer(scrollView, 5);

        scrollRectOptimizer.ClearPartitions();

        var childCount = Container.childCount;
        for (int i = 0; i < childCount; ++i)
        {
            var childTransform = Container.GetChild(i);

            if (!childTransform.gameObject.activeSelf) continue;

            var rectTransform = childTransform.GetComponent<RectTransform>();
            scrollRectOptimizer.AddMember(rectTransform);
        }

        scrollRectOptimizer.CalculatePartitionsBoundingBox();
    }

    /// <summary>
    /// Recomputes and applies the target from the current layout without rebuilding any rows.
    /// </summary>
    public void ResetView()
    {
        UpdateTargetMatchPosition();
        scrollView.verticalNormalizedPosition = _targetMatchPosition;
        RelocateBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Targets the fourth upcoming match instead of the first and applies the scroll at once. With
    /// fewer than four upcoming matches, First throws InvalidOperationException.
    /// </summary>
    public void UpdateTutorialMatchPosition()
    {

        var currentTime = DateTime.UtcNow;
        var targetItem = mapRow.Where(item => item.Value.Time > currentTime)
                               .Select(item => item.Key)
                               .Skip(3)
                               .First();

        if (!targetItem)
        {
            _targetMatchPosition = 1f;
            _targetMatchRect = null;
            return;
        }
        else
        {
            _targetMatchPosition = GetNormalizedPosition(targetItem);
            _targetMatchRect = targetItem.GetComponent<RectTransform>();
        }

        scrollView.verticalNormalizedPosition = _targetMatchPosition;
    }

    /// <summary>
    /// 0 is the bottom of the ScrollRect.
    /// </summary>
    public void ResetMatchPosition()
    {
        scrollView.verticalNormalizedPosition = 0;
    }

    /// <summary>
    /// True only when the club data has a competitive map that contains a League entry.
    /// </summary>
    bool SeasonStarted()
    {
        return UserManager.Instance.ClubData.Competitives != null && UserManager.Instance.ClubData.Competitives.ContainsKey(CompetitiveType.League);
    }

    public void ShowNoMatch(bool HaveMatch)
    {
        NoMatchContent.gameObject.SetActive(!HaveMatch);
    }

    /// <summary>
    /// Fills row i from MatchList[i]. Matches dated before the club's founded date are skipped:
    /// their row is not activated and their mapRow entry is not set. Both sides are converted to
    /// UTC before comparing.
    /// </summary>
    void FillData()
    {
        var now = DateTime.UtcNow;
        for (int i = 0; i < MatchList.Count; i++)
        {
            var data = MatchList[i];
            var row = matchRows[i];

            if (MatchList[i].Time.ToUniversalTime() < UserManager.Instance.ClubData.FoundedDate.ToUniversalTime())
                continue;

            if (mapRow.ContainsKey(row))
            {
                mapRow[row] = data;
            }
            else
            {
                mapRow.Add(row, data);
            }
            row.SetDataMatchRow(data.HomeClub.EmblemData, data.AwayClub.EmblemData, data.HomeClub.Name, data.AwayClub.Name, data.LeagueType);
            row.SetDateTimeText(data.Time.ToLocalTime());

            // Type-specific setup runs before the generic state below, which may override the row
            // state.
            switch (Type)
            {
                case FixtureType.MyFixture:
                    MyFixtureSetup(data, row, isTimeEditAllowed);
                    break;
                case FixtureType.FriendFixture:
                    FriendFixtureSetup(data, row);
                    break;
                case FixtureType.NowPlaying:
                    NowPlayingSetup(data, row);
                    break;
                default:
                    break;
            }

            if (Type != FixtureType.NowPlaying)
            {
                // Live matches are also registered with Fixtures.Instance.AddNowPlaying on each
                // pass.
                if (data.IsLive)
                {
                    row.SetNowPlaying();
                    Fixtures.Instance.AddNowPlaying(data);
                }
                else if (data.MatchEnded)
                {
                    // The home winner is labelled when IsHomeWon is set. Otherwise the away side
                    // is labelled only when the scores differ, so 2-2 gets no label and 1-3 labels
                    // away.
                    row.SetPassed(data.HomeScore, data.AwayScore);
                    if (data.IsHomeWon)
                        row.SetHomeTeamWinStatus(LocalizationManager.Instance.GetText("winner"));
                    else if (data.HomeScore != data.AwayScore)
                        row.SetAwayTeamWinStatus(LocalizationManager.Instance.GetText("winner"));
                }
                else
                {
                    row.SetNormal();
                }
            }

            row.gameObject.SetActive(true);
        }

        // Shows every header in use, which overrides the haveMatchInWeek visibility given at
        // creation. The rest of the pool is hidden.
        for (int i = 0; i < _totalWeek; i++)
        {
            weekRows[i].gameObject.SetActive(true);
        }

        for (int i = _totalWeek; i < weekRows.Count; i++)
        {
            weekRows[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Coroutine twin of PopulateMatchRow. With maxInstantiatedPerFrame at 1 it creates one row per
    /// frame after an initial one-frame delay. The callbacks here must stay in step with the
    /// synchronous version.
    /// </summary>
    IEnumerator PopulateMatchRowCoroutine()
    {
        yield return null;
        if (matchRows.Count < MatchList.Count)
        {
            var instantiatedThisFrame = 0;
            var maxInstantiatedPerFrame = 1;

            for (int i = matchRows.Count; i < MatchList.Count; i++)
            {
                // SetParent with worldPositionStays false keeps the prefab's local layout. Rows
                // start inactive until FillData fills them.
                MatchRow match = Instantiate(Fixtures.Instance.MatchRowPrefab).GetComponent<MatchRow>();
                match.transform.SetParent(Container, false);
                match.gameObject.SetActive(false);
                matchRows.Add(match);

                // Copies the loop variable, because a C# for loop shares i across iterations and
                // the closure would otherwise see its final value.
                var index = i;
                // The row state decides what a press opens. Afterwards any open time picker is
                // closed.
                match.SetOnRowPressCallback(() =>
                {
                    var data = mapRow[match];
                    switch (match.State)
                    {
                        case MatchRow.MatchRowState.Normal:
                            ShowMatchPreview(data);
                            break;
                        case MatchRow.MatchRowState.Played:
                            ShowMatchReport(data);
                            break;
                        case MatchRow.MatchRowState.NowPlaying:
                            TopMenu.Instance.Menu.OpenPage("live");
                            TopMenu.Instance.Menu.HideMainMenu();
                            break;
                    }

                    CheckTimePickerActive();
                }
                );
                // For an editable upcoming row this opens a picker, or a cancel prompt for
                // friendlies. Otherwise it acts like a plain press.
                match.SetOnTimeEditCallback(() =>
                {
                    var data = mapRow[match];
                    switch (match.State)
                    {
                        case MatchRow.MatchRowState.Normal:
                            if (match.isEditable)
                            {
                                match.rowButton.interactable = false;

                                // The latest allowed time is 21:00 on the match's own date for the
                                // last match. For any other match it is three hours before the
                                // next one in MatchList, so a next match at 18:00 caps this one at
                                // 15:00.
                                var maxTime = index == MatchList.Count - 1 ? data.Time.Date.AddHours(21) : MatchList[index + 1].Time.Subtract(TimeSpan.FromHours(3));
                                if (data.LeagueType == CompetitiveType.Friendly)
                                    match.SpawnCancelMatch(data);
                                else
                                    match.SpawnTimePicker(data, maxTime);

                                // Brings the row toward mid-view so the picker opens next to it.
                                scrollView.verticalNormalizedPosition = GetNormalizedPosition(match);

                                var matchT = match.GetComponent<RectTransform>();

                                // Runs the previous picker's cleanup first, so its listeners and
                                // disabled button are restored before new ones are wired.
                                onDespawnTimePicker?.Invoke();
                                // Closes the picker once its row scrolls fully out of the
                                // viewport.
                                UnityAction<Vector2> onScrollCheckTimePicker = a =>
                                {
                                    if (!scrollView.viewport.OverlapsRect(matchT))
                                    {
                                        TimePickerPopup.Despawn();
                                    }
                                };

                                // Registered on TimePickerPopup.OnDespawn, so it runs however the
                                // picker closes. It removes both listeners, re-enables the row and
                                // clears the shared flag and itself.
                                onDespawnTimePicker = () =>
                                {
                                    scrollView.onValueChanged.RemoveListener(onScrollCheckTimePicker);
                                    TimePickerPopup.OnDespawn.RemoveListener(onDespawnTimePicker);

                                    match.rowButton.interactable = true;
                                    isTimePickerActive = false;
                                    onDespawnTimePicker = null;
                                };

                                scrollView.onValueChanged.AddListener(onScrollCheckTimePicker);

                                TimePickerPopup.OnDespawn.AddListener(onDespawnTimePicker);
                                isTimePickerActive = true;
                                // Returns early so the CheckTimePickerActive call below does not
                                // close the picker just opened.
                                return;
                            }
                            else
                                ShowMatchPreview(data);
                            break;
                        case MatchRow.MatchRowState.Played:
                            ShowMatchReport(data);
                            break;
                        case MatchRow.MatchRowState.NowPlaying:
                            TopMenu.Instance.Menu.OpenPage("live");
                            TopMenu.Instance.Menu.HideMainMenu();
                            break;
                    }

                    CheckTimePickerActive();
                }
                );

                instantiatedThisFrame++;
                if (instantiatedThisFrame == maxInstantiatedPerFrame)
                {
                    yield return null;
                    instantiatedThisFrame = 0;
                }
            }
        }
        else
        {
            for (int i = MatchList.Count; i < matchRows.Count; i++)
            {
                matchRows[i].gameObject.SetActive(false);
                mapRow.Remove(matchRows[i]);
            }
        }
    }

    /// <summary>
    /// Synchronous version that creates every missing row in one frame. When the pool is large
    /// enough it hides surplus rows and removes their mapRow entries instead.
    /// </summary>
    void PopulateMatchRow()
    {
        if (matchRows.Count < MatchList.Count)
        {
            for (int i = matchRows.Count; i < MatchList.Count; i++)
            {
                MatchRow match = Instantiate(Fixtures.Instance.MatchRowPrefab).GetComponent<MatchRow>();
                match.transform.SetParent(Container, false);
                match.gameObject.SetActive(false);
                matchRows.Add(match);

                var index = i;
                match.SetOnRowPressCallback(() =>
                {
                    var data = mapRow[match];
                    switch (match.State)
                    {
                        case MatchRow.MatchRowState.Normal:
                            ShowMatchPreview(data);
                            break;
                        case MatchRow.MatchRowState.Played:
                            ShowMatchReport(data);
                            break;
                        case MatchRow.MatchRowState.NowPlaying:
                            TopMenu.Instance.Menu.OpenPage("live");
                            TopMenu.Instance.Menu.HideMainMenu();
                            break;
                    }

                    CheckTimePickerActive();
                }
                );
                match.SetOnTimeEditCallback(() =>
                {
                    var data = mapRow[match];
                    switch (match.State)
                    {
                        case MatchRow.MatchRowState.Normal:
                            if (match.isEditable)
                            {
                                match.rowButton.interactable = false;

                                var maxTime = index == MatchList.Count - 1 ? data.Time.Date.AddHours(21) : MatchList[index + 1].Time.Subtract(TimeSpan.FromHours(3));
                                if (data.LeagueType == CompetitiveType.Friendly)
                                    match.SpawnCancelMatch(data);
                                else
                                    match.SpawnTimePicker(data, maxTime);

                                scrollView.verticalNormalizedPosition = GetNormalizedPosition(match);

                                var matchT = match.GetComponent<RectTransform>();

                                onDespawnTimePicker?.Invoke();
                                UnityAction<Vector2> onScrollCheckTimePicker = a =>
                                {
                                    if (!scrollView.viewport.OverlapsRect(matchT))
                                    {
                                        TimePickerPopup.Despawn();
                                    }
                                };

                                onDespawnTimePicker = () =>
                                {
                                    scrollView.onValueChanged.RemoveListener(onScrollCheckTimePicker);
                                    TimePickerPopup.OnDespawn.RemoveListener(onDespawnTimePicker);

                                    match.rowButton.interactable = true;
                                    isTimePickerActive = false;
                                    onDespawnTimePicker = null;
                                };

                                scrollView.onValueChanged.AddListener(onScrollCheckTimePicker);

                                TimePickerPopup.OnDespawn.AddListener(onDespawnTimePicker);
                                isTimePickerActive = true;
                                return;
                            }
                            else
                                ShowMatchPreview(data);
                            break;
                        case MatchRow.MatchRowState.Played:
                            ShowMatchReport(data);
                            break;
                        case MatchRow.MatchRowState.NowPlaying:
                            TopMenu.Instance.Menu.OpenPage("live");
                            TopMenu.Instance.Menu.HideMainMenu();
                            break;
                    }

                    CheckTimePickerActive();
                }
                );
            }
        }
        else
        {
            for (int i = MatchList.Count; i < matchRows.Count; i++)
            {
                matchRows[i].gameObject.SetActive(false);
                mapRow.Remove(matchRows[i]);
            }
        }
    }

    /// <summary>
    /// Week boundaries are counted in whole days from the first match's date. A match starts a
    /// header only when its day offset is a multiple of 7 and equals the next expected week.
    /// Example: offsets 0, 3, 7, 14 give headers for weeks 1 to 3. Offsets 0, 3, 8 give only one
    /// header, and later weeks get none because the counter stops advancing.
    /// </summary>
    void PopulateWeekRow()
    {
        var weekCounter = 0;

        for (int i = 0; i < MatchList.Count; i++)
        {
            MatchData dataMatch = MatchList[i];
            // Date drops the time of day, so 23:00 and the next day's 01:00 differ by one day.
            var dateDiff = (dataMatch.Time.Date - MatchList[0].Time.Date).Days;
            var currentWeekMatch = dateDiff % 7 == 0;
            var currentWeek = dateDiff / 7;

            if (currentWeekMatch && currentWeek == weekCounter)
            {
                var startWeekTime = MatchList[i].Time.ToUniversalTime();
                // Checks for any match after the founded date that falls strictly after this
                // match's time and before six days later. It only sets the visibility of a newly
                // created header.
                var haveMatchInWeek = MatchList.Any(m => m.Time.ToUniversalTime() > UserManager.Instance.ClubData.FoundedDate.ToUniversalTime()
                                                              && m.Time.ToUniversalTime() > startWeekTime
                                                              && m.Time.ToUniversalTime() < startWeekTime.AddDays(6));

                // Grows the header pool only when this week has no pooled header yet.
                if (weekCounter > weekRows.Count - 1)
                {
                    Transform obj = Instantiate(Fixtures.Instance.WeekRowPrefab).transform;
                    var week = obj.GetComponentInChildren<TextMeshProUGUI>();
                    obj.SetParent(Container, false);
                    obj.gameObject.SetActive(haveMatchInWeek);

                    week.text = string.Format(LocalizationManager.Instance.GetText("week"), weekCounter + 1);

                    weekRows.Add(week);
                }

                // Each earlier header pushes later rows down by one sibling. Example: week 2 at
                // match i = 7 goes to index 8, after header 1 at index 0 and matches 0 to 6 at
                // indices 1 to 7.
                weekRows[weekCounter].transform.parent.SetSiblingIndex(i + weekCounter);
                weekCounter++;
            }
        }

        _totalWeek = weekCounter;
    }

    /// <summary>
    /// Colors the row by whether the user's club is at home. Only home matches can become editable.
    /// </summary>
    static void MyFixtureSetup(MatchData data, MatchRow row, bool isTimeEditAllowed)
    {
        var isHome = data.HomeClub.ID == UserManager.Instance.ClubData.ID;
        row.SetMyTeamColor(isHome);
        row.SetEditable(isHome && isTimeEditAllowed);
    }
    /// <summary>
    /// Colors the user's side when the club plays. Rows for other clubs get no color call.
    /// </summary>
    static void FriendFixtureSetup(MatchData data, MatchRow row)
    {
        if (data.HomeClub.ID == UserManager.Instance.ClubData.ID)
        {
            row.SetMyTeamColor(true);
        }
        else if (data.AwayClub.ID == UserManager.Instance.ClubData.ID)
        {
            row.SetMyTeamColor(false);
        }
    }
    static void NowPlayingSetup(MatchData data, MatchRow row)
    {
        row.SetNowPlaying();
    }

    /// <summary>
    /// Keeps the loader up until the report request calls back. On failure or a null report it logs
    /// and shows nothing. Otherwise isNewMatchReport chooses which popup, spawned by name, shows
    /// the data.
    /// </summary>
    public static void ShowMatchReport(MatchData matchData)
    {
        LoaderPopup.Show();
        MatchDataManager.Instance.GetMatchReport(matchData.ID,
                                                 (success, matchReportData, matchReward) =>
                                                 {
                                                     LoaderPopup.Hide();

                                                     if (!success || matchReportData == null)
                                                     {
                                                         Debug.LogError("FixtureView: fail to get matchReport ID: " + matchData.ID);
                                                         return;
                                                     }

                                                     if (matchReportData.isNewMatchReport)
                                                     {
                                                         var matchResultPopup = (MatchReportNewPopup)UIManager.inst.SpawnPopup("MatchReportNewPopup");
                                                         matchResultPopup.PopulateData(matchData, matchReportData, matchReward);
                                                     }
                                                     else
                                                     {
                                                         var matchResultPopup = (MatchReportPopup)UIManager.inst.SpawnPopup("MatchReportPopup");
                                                         matchResultPopup.SetMatchReportData(matchData, matchReportData, matchReward);
                                                     }
                                                 }
                                                );
    }

    static void ShowMatchPreview(MatchData data)
    {
        MatchPreviewPopup.ShowMatchPreview(data);
    }

    /// <summary>
    /// Closes a picker opened from any view. Despawn is used while the popup is active in the
    /// hierarchy, and DespawnImmidiately otherwise.
    /// </summary>
    static void CheckTimePickerActive()
    {
        if (isTimePickerActive)
        {
            if (TimePickerPopup.Instance.gameObject.activeInHierarchy)
            {
                TimePickerPopup.Despawn();
            }
            else
            {
                TimePickerPopup.DespawnImmidiately();
            }
        }
    }

    /// <summary>
    /// Cleanup for the picker currently open from this view. Every row's time edit callback shares
    /// it.
    /// </summary>
    UnityAction onDespawnTimePicker;
    /// <summary>
    /// Closes any open picker and clears the optimizer's partitions so nothing is left behind while
    /// the view is disabled.
    /// </summary>
    void OnDisable()
    {
        if (TimePickerPopup.IsActive)
        {
            TimePickerPopup.DespawnImmidiately();
        }

        if (scrollRectOptimizer != null)
            scrollRectOptimizer.ClearPartitions();
    }
}
