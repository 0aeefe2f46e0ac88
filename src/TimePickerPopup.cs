/*
 * Lets the player pick a new kick-off time for a match from two snapping scroll wheels, one for
 * hours and one for minutes. A static Spawn call places the popup inside the match row and shows
 * its loader. It then fetches the match's reserved times from the server, and UpdateTimePicker
 * turns them into a selectable window from first to last. Every page change on a wheel flows
 * through UpdateData into UpdateCurrentSelectedDateTimeValue, which keeps currentSelectedTime in
 * UTC, and the confirm button sends that time to the server after a coin check. One instance is
 * shared through the static Instance and the static OnDespawn event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TimePickerPopup : BasePopup
{
    #region Member Variable

    [SerializeField]
    private Button confirmButton;

    [SerializeField]
    private Button cancelButton;

    [SerializeField]
    private Button yesButton;

    [SerializeField]
    private Button noButton;

    [SerializeField]
    private Button editButton;

    [SerializeField]
    private TextMeshProUGUI dateText;
    
    [SerializeField]
    private RectTransform scrollContent;
    
    [SerializeField]
    private GameObject dateGroup;
    
    [SerializeField]
    private GameObject loaderGroup;
    
    [SerializeField]
    private GameObject cancelGroup;

    [SerializeField]
    private RectTransform hourArea;

    [SerializeField]
    private RectTransform minuteArea;

    [SerializeField]
    private ScrollRect hourScroll;

    [SerializeField]
    private ScrollRect minuteScroll;

    /// <summary>
    /// Set in Awake; every static method reaches the popup through it, so they depend on a spawned
    /// instance having woken.
    /// </summary>
    private static TimePickerPopup _instance; 
    private RectTransform thisT;

    /// <summary>
    /// Reserved kick-off times from the server, converted to UTC and sorted ascending so the first
    /// one after the match time is the nearest.
    /// </summary>
    private List<DateTime> reservedTime;
    /// <summary>
    /// Start and end of the selectable window; computed in UTC in UpdateTimePicker and then held in
    /// local time for the wheels.
    /// </summary>
    private DateTime first;
    private DateTime last;
    /// <summary>
    /// The time built from the wheels' pages, kept in UTC; it is the value the confirm button
    /// sends.
    /// </summary>
    private DateTime currentSelectedTime;
    private MatchData matchData;
    private int GetTokenCost => Singleton<DataManager>.Instance.GameSettings.TokenCostForChangeMatchTime;

    private static readonly UnityEvent onDespawn = new UnityEvent();
    
    /// <summary>
    /// The snaps' _currentPage values hold the selected hour offset and minute page that the
    /// selected time is rebuilt from.
    /// </summary>
    private ScrollRectSnap minuteSnap;
    private ScrollRectSnap hourSnap;

    private GameObject currentActiveGroup;
    /// <summary>
    /// Index of the last hour row, set when the hour wheel is rebuilt and read when choosing how
    /// many minute rows to show.
    /// </summary>
    private int lastIndex;
    #endregion

    #region Public Methods
    /// <summary>
    /// Stores the shared instance, hooks up every button, subscribes to both snaps' page events and
    /// adds drag forwarding to the two wheel areas.
    /// </summary>
    private void Awake()
    {
        _instance = this;
        thisT = GetComponent<RectTransform>();
        SetOnTimeEditCallback(() =>
        {
            Debug.LogError("TimePickerPopup: WE DO NOT ALLOW MATCH SCHEDULE TO BE CHANGED ANYMORE!!");
            // A player with fewer coins than the token cost is sent to the token pack popup and no
            // request is made.
            if (Singleton<UserManager>.Instance.UserData.goldCoin < GetTokenCost)
            {
                UIManager.inst.SpawnPopup("TokenPackPopup");
                return;
            }
            LoaderPopup.Show();
            System.Guid leagueSeasonID = Singleton<UserManager>.Instance.ClubData.Competitives[CompetitiveType.League];
            
            AnalyticManager.Instance.ChangeMatchTime(matchData.Time.ToLocalTime(), currentSelectedTime.ToLocalTime());
            
            NetworkController.Instance.ChangeMatchTime(matchData.ID, currentSelectedTime, leagueSeasonID, (success, data) =>
            {
                Debug.Log(data);
                // The popup is despawned whether or not the request succeeded. Match data is only
                // updated, and the "rescheduled" backdrop only shown, when it did.
                bool isSuccess = success && data != null && data["IsSuccess"] != null && data["IsSuccess"].ToObject<bool>();
                if(isSuccess)
                {
                    Singleton<UserManager>.Instance.UpdateInAppItemsAmount(data, true);
                    matchData.Time = currentSelectedTime;
                    Fixtures.Instance.MyFixtureView.UpdateMatch(matchData);
                }
                Despawn();
                LoaderPopup.Hide();
                
                if (!isSuccess)
                {
                    return;
                }
                TopMenu.Instance.Menu.SetBackDropPopupText(Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Match.match_rescheduled));
                TopMenu.Instance.Menu.PlayShowBackDropPopup();
                
            });
        });

        // Edit, cancel, no and yes all just close the popup.
        editButton.onClick.AddListener(Despawn);
        cancelButton.onClick.AddListener(Despawn);
        noButton.onClick.AddListener(Despawn);
        yesButton.onClick.AddListener(() =>
        {
            Despawn();
        });
        minuteSnap = minuteScroll.GetComponent<ScrollRectSnap>();
        hourSnap = hourScroll.GetComponent<ScrollRectSnap>();

        // A new hour page also rebuilds the minute wheel; a new minute page only recomputes the
        // selected time.
        minuteSnap.OnPage += page =>
        {
            UpdateData(false, page);
        };
        hourSnap.OnPage += page =>
        {
            UpdateData(true, page);
        };

        // ScrollArea components make the whole hour and minute areas draggable by forwarding each
        // drag phase to both the ScrollRect and its snap, so a drag anywhere in the area scrolls
        // and snaps the wheel.
        ScrollArea sa = hourArea.gameObject.AddComponent<ScrollArea> ();
        sa.OnBeginDragE += (data) => 
        { 
            hourScroll.OnBeginDrag(data);
            hourSnap.OnBeginDrag(data);
        };
        sa.OnDragE += (data) => 
        { 
            hourScroll.OnDrag(data);
            hourSnap.OnDrag(data);
        };
        sa.OnEndDragE += (data) => 
        { 
            hourScroll.OnEndDrag(data);
            hourSnap.OnEndDrag(data);
        };
        sa = minuteArea.gameObject.AddComponent<ScrollArea> ();
        sa.OnBeginDragE += (data) => 
        { 
            minuteScroll.OnBeginDrag(data);
            minuteSnap.OnBeginDrag(data);
        };
        sa.OnDragE += (data) => 
        { 
            minuteScroll.OnDrag(data);
            minuteSnap.OnDrag(data);

        };
        sa.OnEndDragE += (data) => 
        { 
            minuteScroll.OnEndDrag(data);
            minuteSnap.OnEndDrag(data);
        };
    }

    /// <summary>
    /// Toggles the confirm button and dims every text under it to 80% alpha while it is disabled.
    /// </summary>
    public void SetConfirmButton(bool enable)
    {
        confirmButton.interactable = enable;
        var confirmText = confirmButton.GetComponentsInChildren<TextMeshProUGUI>();
        foreach (var text in confirmText)
        {
            text.color = confirmButton.interactable ? Color.white : new Color(1f, 1f, 1f, 0.8f);
        }
    }

    public static UnityEvent OnDespawn => onDespawn;

    public static TimePickerPopup Instance => _instance;

    /// <summary>
    /// Order matters: the popup is placed and put in its loading state first, then the constraint
    /// request fills the wheels when it returns.
    /// </summary>
    public static void Spawn(MatchData matchData, MatchRow matchRow, DateTime limit)
    {  
        SpawnAndSetPosition(matchData, matchRow);
        ShowTimePickerGroup(matchData, limit);
    }
    
    /// <summary>
    /// Reuses the same placement, then swaps the loader that SetState(false) turned on for the
    /// cancel group.
    /// </summary>
    public static void SpawnCancelGroup(MatchData matchData, MatchRow matchRow)
    {
        SpawnAndSetPosition(matchData, matchRow);
        Instance.CancelGroup();
    }

    private static void SpawnAndSetPosition(MatchData matchData, MatchRow matchRow)
    {
        // A popup already active is reactivated instead of spawned again; Instance is read right
        // after, so the spawned popup must have run Awake by then.
        if (!IsActive) {
            UIManager.inst.SpawnPopup("TimePickerPopup");
        } else {
            Instance.Activate();
        }

        Instance.SetState(false);
        Instance.matchData = matchData;

        // Parented to the container of the row's date group with worldPositionStays false, so the
        // popup keeps its own local layout inside the row.
        var parent = (RectTransform)matchRow.dateNormalGroup.transform.parent;
        Instance.thisT.SetParent(parent,false);
    }

    private static void ShowTimePickerGroup(MatchData matchData, DateTime limit)
    {
        NetworkController.Instance.GetMatchContraint(matchData.ID, (success, data) =>
        {
            Debug.Log(data);
            // A failed request, or IsSuccess false in the reply, closes the popup without showing
            // the wheels.
            if (!success || !(bool) data["IsSuccess"])
            {
                Despawn();
                return;
            }

            Instance.reservedTime = data["ReservedTime"].ToObject<List<DateTime>>();
            for (int i = 0; i < Instance.reservedTime.Count; i++)
            {
                // Converted to UTC before sorting, so FirstOrDefault in UpdateTimePicker finds the
                // nearest later reservation.
                Instance.reservedTime[i] = Instance.reservedTime[i].ToUniversalTime();
                Debug.Log(Instance.reservedTime[i].ToUniversalTime());
            }

            Instance.reservedTime.Sort();
            Instance.UpdateTimePicker(matchData, limit);
        });
    }

    private void CancelGroup()
    {
        dateGroup.SetActive(false);
        loaderGroup.SetActive(false);
        cancelGroup.SetActive(true);
    }

    public static void Despawn()
    {
        if (IsActive)
        {
            UIManager.inst.DespawnPopup("TimePickerPopup");
        }
    }

    /// <summary>
    /// Bypasses UIManager: clears popupActive, hides the GameObject and raises OnDespawn directly,
    /// the same event Deactivate raises.
    /// </summary>
    public static void DespawnImmidiately()
    {
        if (IsActive)
        {
            Instance.popupActive = false;
            Instance.gameObject.SetActive(false);
            onDespawn.Invoke();
        }
    }
    
    public override void Deactivate()
    {
        base.Deactivate();
        onDespawn.Invoke();
    }
    #endregion
    /// <summary>
    /// False when no instance exists or it has been destroyed, since a Unity object converts to
    /// false then, and also when the popup is not marked active.
    /// </summary>
    public static bool IsActive => Instance && Instance.popupActive;

    public void SetDateText(DateTime matchDate)
    {
        dateText.text = matchDate.ToLocalTime().FormatToDateLocale();
    }

    /// <summary>
    /// Adds a listener without removing earlier ones, so each call adds one more action to the
    /// confirm button.
    /// </summary>
    public void SetOnTimeEditCallback(Action methodFunc)
    {
        confirmButton.onClick.AddListener (() => { methodFunc (); });
    }
    
    /// <summary>
    /// true shows the date wheels and false shows the loader; the two groups are always set
    /// opposite.
    /// </summary>
    public void SetState(bool isFinished)
    {
        dateGroup.SetActive(isFinished);
        loaderGroup.SetActive(!isFinished);
    }

    private void UpdateTimePicker(MatchData matchData, DateTime limit)
    {
        Debug.Log("Current Match Time : " + matchData.Time);
        Debug.Log("Current Match Time + 3Min : " + matchData.Time.AddMinutes(3));
        // The window opens 3 minutes after the match time and closes 3 hours before the next later
        // reservation, or at limit when there is none, and never after limit. Example: match
        // 10:00, reservations 09:00 and 18:00, limit 23:00 give first 10:03 and last 15:00. If
        // last falls before the match time, as with a reservation at 12:00, it is reset to 21:00
        // on the match's date.
        first = matchData.Time.AddMinutes(3);
        last = reservedTime.FirstOrDefault(time => time > matchData.Time);
        last = last != default(DateTime) ? last.Subtract(TimeSpan.FromHours(3)) : limit;
        if (limit < last)
        {
            last = limit;
        }

        if (last < matchData.Time)
        {
            last = matchData.Time.Date.AddHours(21);
        }

        // The wheels show local hours and minutes, so the window is counted in local time too.
        first = first.ToLocalTime();
        last = last.ToLocalTime();

        // Selection starts at the current match time; both wheels are rebuilt for hour index 0 and
        // set to their first page before the snaps are refreshed.
        currentSelectedTime = matchData.Time;
        Debug.Log(currentSelectedTime);
        SetDateText(currentSelectedTime);

        UpdateHour(0);
        UpdateMinute(0);
        minuteSnap._currentPage = 0;
        hourSnap._currentPage = 0;
        UpdateRectSnap();
        
        SetState(true);
    }

    private void UpdateContent(bool isHour, int currentHourIndex)
    {
        int childCount;
        if (isHour)
        {
            // Whole hours from first's hour to last's hour, both inclusive: first 10:15 and last
            // 13:40 give 3 hours, so 4 rows and lastIndex 3.
            var diff = last.Date.AddHours(last.Hour)-first.Date.AddHours(first.Hour);
            childCount = (int) diff.TotalHours + 1;
            lastIndex = childCount - 1;
        }
        else
        {
            // The first hour starts at first's minute, the last hour ends at last's minute, and
            // hours between show all 60. With first 10:15 and last 13:40, hour 0 gets 45 rows (15
            // to 59) and hour 3 gets 41 rows (0 to 40). Index 0 is tested first, so a one-hour
            // window takes that branch.
            if (currentHourIndex == 0)
            {
                childCount = 60 - first.ToLocalTime().Minute;
            }
            else if (currentHourIndex == lastIndex )
            {
                childCount = last.ToLocalTime().Minute + 1;
            }
            else
            {
                childCount = 60;
            }
        }

        var content = isHour ? hourScroll.content : minuteScroll.content;
        int curChildCount = content.transform.childCount;

        // Rows are pooled: missing ones are cloned from scrollContent and none are destroyed; rows
        // past childCount are hidden by the last loop.
        if (curChildCount < childCount)
        {
            for (int i = curChildCount; i < childCount; i++)
            {
                Instantiate(scrollContent, content.transform, false);
            }
        }

        if (isHour)
        {
            var current = first.ToLocalTime();
            for (int i = 0; i < childCount; i++)
            {
                content.GetChild(i).GetComponent<TextMeshProUGUI>().text = current.ToString("HH");
                current = current.AddHours(1);
            }
        }
        else
        {
            // On the first hour the labels are offset by first's minute, so page 0 reads as that
            // minute; labels are zero-padded to two digits.
            var minuteAdd = currentHourIndex == 0 ? first.ToLocalTime().Minute : 0;
            for (int i = 0; i < childCount; i++)
            {
                content.GetChild(i).GetComponent<TextMeshProUGUI>().text = (i+minuteAdd).ToString().PadLeft(2,'0');
            }
        }
        for (int i = 0; i < childCount; i++)
        {
            content.GetChild(i).gameObject.SetActive(true);
        }
        for (int i = childCount; i < curChildCount; i++) {
            content.GetChild(i).gameObject.SetActive(false);
        }
    }

    private void UpdateHour(int currentIndex)
    {
        UpdateContent(true, currentIndex);
    }

    private void UpdateMinute(int currentIndex)
    {
        UpdateContent(false, currentIndex);
    }
    
    /// <summary>
    /// On an hour change, picks the minute page that keeps the previously selected minute. Example:
    /// first 10:15 and selected 11:30; moving to hour 0 gives page 30 minus 15, that is 15, which
    /// reads 10:30, while a selected minute below 15 falls back to page 0. Only hour changes
    /// refresh the date text.
    /// </summary>
    private void UpdateData(bool isHour, int currentIndex)
    {
        if (isHour)
        {
            int selectedMinute = currentSelectedTime.ToLocalTime().Minute;
            if (currentIndex == 0)
            {
                if (selectedMinute < first.Minute)
                {
                    minuteSnap._currentPage = 0;
                }
                else
                {
                    minuteSnap._currentPage = selectedMinute - first.Minute;
                }
            }
            else
            {
                minuteSnap._currentPage = selectedMinute;
            }
            UpdateMinute(currentIndex);
            UpdateRectSnap();
            UpdateCurrentSelectedDateTimeValue();

            SetDateText(currentSelectedTime);
        }
        else
        {
            UpdateCurrentSelectedDateTimeValue();
        }

        Debug.Log(currentSelectedTime);
    }

    public void UpdateCurrentSelectedDateTimeValue()
    {
        // The hour page is an offset from first's hour; the minute page is an offset from first's
        // minute only on hour 0. Example: first 10:15 with pages 0 and 5 gives 10:20, pages 2 and
        // 5 give 12:05.
        var hAdd = hourSnap._currentPage;
        var mAdd = minuteSnap._currentPage;
        var newM = 0;
        
        if(hAdd==0)
        {
            newM = first.Minute + mAdd;
        }
        else
        {
            newM = mAdd;
        }
        
        // Built from first's local date plus an hour and minute offset, then kept in UTC. An hour
        // offset of 24 or more rolls over into the next day through TimeSpan.
        currentSelectedTime = (first.Date + new TimeSpan(0, first.Hour + hAdd, newM, first.Second)).ToUniversalTime();
    }

    private void UpdateRectSnap()
    {
        minuteSnap.UpdateScrollRectSnap();
        hourSnap.UpdateScrollRectSnap();
    }

    /// <summary>
    /// Receives drag events on an area and re-raises them as C# events; each handler does nothing
    /// when there are no subscribers.
    /// </summary>
    private class ScrollArea : MonoBehaviour, UnityEngine.EventSystems.IBeginDragHandler, UnityEngine.EventSystems.IDragHandler, UnityEngine.EventSystems.IEndDragHandler 
    {
        public event System.Action<PointerEventData> OnBeginDragE;
        public void OnBeginDrag(PointerEventData eventData)
        {
            if (OnBeginDragE != null)
                OnBeginDragE(eventData);
        }

        public event System.Action<PointerEventData> OnDragE;
        public void OnDrag(PointerEventData eventData)
        {
            if (OnDragE != null)
                OnDragE(eventData);
        }

        public event System.Action<PointerEventData> OnEndDragE;
        public void OnEndDrag(PointerEventData eventData) 
        {
            if (OnEndDragE != null) {
                OnEndDragE (eventData);
            }
        }
    }
}
