/*
 * Drives the lineup field view: a zoomable, scrollable field whose outline color shows whether the
 * powerplay or the regular lineup is displayed, and whose positions are highlighted while a player
 * is being moved. Start runs Init once, guarded by isInit. It then wires the two lineup toggle
 * buttons and localizes their labels. UpdateState switches between the normal and manipulate looks
 * according to the TablePage state it receives. Zoom state lives in isZooming and isAutoZoomed and
 * is changed by ToggleZoom, ResetZoom and the hold-timer coroutine, and OnDisable resets it so the
 * field reopens unscaled. PutOnField places a player entity under a named position node.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(FieldArea))]
public class SquadFieldContent : MonoBehaviour
{
    [SerializeField] bool isShowPosition;

	[SerializeField] bool isShowAutoSelectionButton = true;

	[SerializeField] RectTransform pos_bottom_left;
    [SerializeField] RectTransform pos_bottom_right;
    [SerializeField] RectTransform zoomButtonRect;
    [SerializeField] RectTransform autoButtonRect;
    [SerializeField] Button zoomButton;
    [SerializeField] Image zoomIcon;
    [SerializeField] List<Sprite> zoomIconList;
    [SerializeField] FieldArea fieldArea;
    [SerializeField] RectTransform field;
    [SerializeField] ScrollRect fieldScrollRect;
    [SerializeField] ContentSwitch switcher;
    [SerializeField] Image fieldOutline;
    [SerializeField] Color powerPlayColor;
    [SerializeField] Color regularColor;
    [SerializeField] Button powerPlayButton;
    [SerializeField] Button regularButton;

    [SerializeField] Squad SquadContent;

    [SerializeField] List<GameObject> positionTexts;

    RectTransform scalePivot;

    bool isInit = false;

    /// <summary>
    /// Entity found at the selected player's speciality position during the manipulate state;
    /// SetNormalState calls its glow setter again and then clears this reference.
    /// </summary>
    PlayerEntity special;

    [Tooltip("this value is the scaling value of the field when zoomed (calculated as ratio from current scale setting)")]
    public float zoomScaleRatio = 1.5f;
    [Tooltip("Amount of time used for zoom tweening")]
    public float zoomSpeed = 0.5f;
    [Tooltip("Time amount the user needed to drag and hold on the position for auto-zoom to take effect")]
    public float durationThreshold = 0.75f;

    /// <summary>
    /// Seconds left before the hold coroutine auto-zooms. StartAutoZoom refills it to
    /// durationThreshold, so restarting a hold resets the countdown without starting a second
    /// coroutine.
    /// </summary>
    float timer;
    bool isAutoZoomed;
    /// <summary>
    /// Handle of the running hold coroutine, kept so CancelAutoZoom can stop it; null means none is
    /// running.
    /// </summary>
    IEnumerator autoZoom;

    public FieldArea FieldArea => fieldArea;

	public enum StartMode
	{
		Default = 0,
		SetBatmen,
		SetBowlers
	}
	/// <summary>
	/// Static, so it is shared by every instance; ResetToDefault reads it to pick which switcher
	/// content is shown.
	/// </summary>
	public static StartMode StartingMode = StartMode.Default;

	private void Awake()
    {
        // When the inspector reference is empty, fall back to the FieldArea that RequireComponent
        // guarantees on this GameObject.
        if (!fieldArea)
        {
            fieldArea = GetComponent<FieldArea>();
        }

    }

    void Start()
    {
        // Init may already have run through ResetToDefault, so the flag keeps the zoom listener
        // from being added twice.
        if (!isInit)
        {
            Init();
        }
        SetFieldColorOutline();

		// Clear the runtime listeners first so this lambda is the only scripted click handler on
		// the button.
		powerPlayButton.onClick.RemoveAllListeners();
		// Both buttons run the same handler. Only one is visible at a time, and each click flips
		// the lineup in Squad, which swaps the visible button.
		powerPlayButton.onClick.AddListener(() =>
		{
			SoundManager.Instance.Play("toggle");
			ToggleShowPowerplay();
			SetFieldColorOutline();
			SquadContent.ShowStatusPopup();
		});
		
		regularButton.onClick.RemoveAllListeners();
		regularButton.onClick.AddListener(() =>
		{
			SoundManager.Instance.Play("toggle");
			ToggleShowPowerplay();
			SetFieldColorOutline();
			SquadContent.ShowStatusPopup();
		});
		
		// Show the button that matches the current lineup; the two SetActive calls keep exactly
		// one of them active.
		powerPlayButton.gameObject.SetActive(Squad.Instance.ShowPowerplayLineup);
		regularButton.gameObject.SetActive(!Squad.Instance.ShowPowerplayLineup);

		LocalizationManager mgr = Singleton<LocalizationManager>.Instance;
		// The true argument finds the label even when the text child is inactive.
		var powerPlaytext = powerPlayButton.GetComponentInChildren<TMPro.TextMeshProUGUI>(true);
		powerPlaytext.text = mgr.GetText(LocalizationKeys.Match.powerplay);

		var regularPlaytext = regularButton.GetComponentInChildren<TMPro.TextMeshProUGUI>(true);
        regularPlaytext.text = mgr.GetText(LocalizationKeys.Match.regular_play);

		ShowAutoSelectButton(isShowAutoSelectionButton);
    }

    void OnEnable()
    {
        if (isInit)
        {
        }
    }

    /// <summary>
    /// Position labels are shown when isShow is false and hidden when it is true; the
    /// auto-selection button is hidden in both cases.
    /// </summary>
    public void ShowNewMatchEngineData(bool isShow)
	{
		isShowAutoSelectionButton = false;
		isShowPosition = !isShow;
		ShowAutoSelectButton(isShowAutoSelectionButton);
		for (int i = 0; i < positionTexts.Count; i++)
		{
            positionTexts[i].SetActive(isShowPosition);
        }
	}

	public void ShowAutoSelectButton(bool isShow)
	{
		isShowAutoSelectionButton = false;
        autoButtonRect.gameObject.SetActive(isShowAutoSelectionButton);
        // Move the zoom button to the bottom-left slot while the auto button is shown, and to the
        // bottom-right slot otherwise. The slot's pivot and anchors are copied along with its
        // world position, so the button takes on the slot's layout as well as its place.
        if (isShowAutoSelectionButton)
		{
            zoomButtonRect.pivot = pos_bottom_left.pivot;
            zoomButtonRect.anchorMin = pos_bottom_left.anchorMin;
            zoomButtonRect.anchorMax = pos_bottom_left.anchorMax;
            zoomButtonRect.position = pos_bottom_left.position;
		}
        else
		{
            zoomButtonRect.pivot = pos_bottom_right.pivot;
            zoomButtonRect.anchorMin = pos_bottom_right.anchorMin;
            zoomButtonRect.anchorMax = pos_bottom_right.anchorMax;
            zoomButtonRect.position = pos_bottom_right.position;
        }
    }

   /// <summary>
   /// Hooks the zoom button and the field's move-over and move-out events, then applies the normal
   /// look.
   /// </summary>
   void Init()
    {
        zoomButton.onClick.AddListener(ToggleZoom);

        fieldArea.OnMoveOver.AddListener(() =>
        {
            if (TablePage.Instance.CurrentState != TablePage.State.Manipulate || isZooming || isAutoZoomed)
            {
                return;
            }
        });

        fieldArea.OnMoveOut.AddListener(() =>
        {
            if (TablePage.Instance.CurrentState != TablePage.State.Manipulate || isZooming || isAutoZoomed)
            {
                return;
            }
		});

        // Starting in the normal state hides every position marker and glow before any drag
        // begins.
        SetNormalState();

        isInit = true;
    }

    /// <summary>
    /// Reset the zoom instantly so the field reopens unscaled and the table expand page is enabled
    /// again.
    /// </summary>
    void OnDisable()
    {
        ResetZoom();
    }

    /// <summary>
    /// Squad owns the lineup flag; the outline and both buttons are refreshed from it after the
    /// flip.
    /// </summary>
    public void ToggleShowPowerplay()
    {
		Squad.Instance.ToggleShowPowerplay();
        SetFieldColorOutline();

		powerPlayButton.gameObject.SetActive(Squad.Instance.ShowPowerplayLineup);
        regularButton.gameObject.SetActive(!Squad.Instance.ShowPowerplayLineup);
    }

    public void SetFieldColorOutline()
    {
        fieldOutline.color = Squad.Instance.ShowPowerplayLineup ? powerPlayColor : regularColor;
    }

    /// <summary>
    /// True while the field is scaled up; outside manipulation, the scroll rect is enabled only in
    /// this state.
    /// </summary>
    public bool isZooming
    {
        get;
        private set;
    }

    /// <summary>
    /// Parenting with worldPositionStays false, zero local position and unit scale centers the
    /// entity on the position node, whatever transform its previous parent had.
    /// </summary>
    public void PutOnField(PlayerEntity entity, string posName)
    {
        var posRect = fieldArea.GetPositionBase(posName);
        var fieldPosNode = posRect.transform;

        entity.transform.SetParent(fieldPosNode, false);
        entity.transform.localPosition = Vector3.zero;
        entity.transform.localScale = Vector3.one;
    }

    public void UpdateState(TablePage.State state)
    {
        // An inactive field ignores state changes, so its look is only updated by a later call
        // made while it is active.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        switch (state)
        {
            case TablePage.State.Normal:
                SetNormalState();
                break;
            case TablePage.State.Manipulate:
                SetManipulateState();
                break;
            // Any TablePage state other than Normal and Manipulate is unsupported and throws.
            default:
                throw new System.ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// spec stays null with no player selected (a drag within the batting or bowling list) or one
    /// without a speciality. A position matches when its GameObject name equals the speciality Name.
    /// </summary>
    void SetManipulateState()
    {
        //Glow highlight assigned speciality position
        var selected = TablePage.Instance.SelectedPlayer;
        var spec = selected != null && selected.HasSpeciality ? Singleton<DataManager>.Instance.GetSpecialityByID(selected.SpecialityID) : null;

        foreach (var pos in fieldArea.AllFieldPositions())
        {
            var isSpecPosition = spec != null && pos.name == spec.Name;

            pos.SetVisibleFieldPosition(true);
            pos.SetGlow(isSpecPosition);

            if (isSpecPosition)
            {
                // Remember the entity at the speciality position so SetNormalState can handle its
                // glow. The reference is overwritten on each match, so the last matching position
                // decides it, possibly as null.
                special = pos.GetComponentInChildren<PlayerEntity>();
                if (special)
                {
                    special.SetEnableGlow(true, true);
                }
            }
        }

        // While manipulating, the scroll rect is off and the lineup field's AutoScrollArea is
        // enabled instead.
        fieldScrollRect.enabled = false;
        AutoScrollArea.SetEnable(AutoScrollID.LineupField, true);

        if (fieldArea.IsOnField() && !isZooming)
        {
        }

        fieldScrollRect.content = field;
    }

    void SetNormalState()
    {
        foreach (var pos in fieldArea.AllFieldPositions())
        {
            pos.SetVisibleFieldPosition(false);
            pos.SetGlow(false);
        }

        if (special)
        {
            special.SetEnableGlow(true);
            special = null;
        }

        // An auto zoom ends with manipulation: the flag is cleared first, then ToggleZoom flips
        // isZooming back.
        if (isAutoZoomed)
        {
            isAutoZoomed = false;
            ToggleZoom();
        }

        // In the normal state the field can only be scrolled while zoomed.
        fieldScrollRect.enabled = isZooming;
        AutoScrollArea.SetEnable(AutoScrollID.LineupField, false);
    }

    /// <summary>
    /// On first use this initializes; on later calls it drops any zoom. It then makes sure one
    /// switcher content is visible, and picks content1 for Default mode and the other content for
    /// SetBatmen or SetBowlers.
    /// </summary>
    public void ResetToDefault()
    {
        if (!isInit)
        {
            Init();
        }
        else
        {
            ResetZoom();
        }
        if (!switcher.content1.gameObject.activeSelf && !switcher.content2.gameObject.activeSelf)
        {
            switcher.ResetContent();
        }
        // Example: with StartingMode SetBowlers and content1 active, the second clause holds, so
        // switchContent runs. With Default and content1 already active, neither clause holds and
        // nothing changes.
        if ((StartingMode == StartMode.Default && !switcher.content1.gameObject.activeSelf)
            || (StartingMode != StartMode.Default && switcher.content1.gameObject.activeSelf))
        {
            switcher.switchContent();
        }
    }

    /// <summary>
    /// Flips the zoom. While zoomed it enables scrolling, hides the outline and disables the table
    /// expand page, then tweens the scale over zoomSpeed seconds.
    /// </summary>
    public void ToggleZoom()
    {
        isZooming = !isZooming;
        SetZoomIconButton(isZooming);

        fieldScrollRect.enabled = isZooming;
        fieldOutline.gameObject.SetActive(!isZooming);

		Squad.Instance.TableExpandPage.enabled = !isZooming;

        UpdateZooming();
    }

    /// <summary>
    /// Unlike ToggleZoom, this forces the zoom off and snaps the scale back with a zero-length
    /// tween. It also recenters the field at once.
    /// </summary>
    public void ResetZoom()
    {
        isZooming = false;
        SetZoomIconButton(false);

        fieldScrollRect.enabled = false;
        field.anchoredPosition = Vector3.zero;   
        iTween.ScaleTo(field.gameObject, Vector3.one, 0f );
        fieldOutline.gameObject.SetActive(!isZooming);

		Squad.Instance.TableExpandPage.enabled = !isZooming;
	}

    /// <summary>
    /// ToggleZoom turns the zoom on when it was off. The flag lets SetNormalState undo the zoom
    /// once manipulation ends.
    /// </summary>
    void AutoZoom(Vector2 relativePos)
    {
        ToggleZoom();
        isAutoZoomed = true;
    }

    /// <summary>
    /// Counts timer down once per frame at the end of the frame, then auto-zooms and ends when it
    /// reaches zero. With durationThreshold 0.75 and 0.016-second frames, about 47 frames pass.
    /// </summary>
    IEnumerator PositionHoldRoutine()
    {
        while (true)
        {
            yield return new WaitForEndOfFrame();
            timer -= Time.deltaTime;

            if (timer <= 0f)
            {
                AutoZoom(Vector2.zero);
                yield break;
            }
        }
    }

    /// <summary>
    /// Stops the countdown and clears the handle so the next StartAutoZoom creates a fresh
    /// coroutine.
    /// </summary>
    void CancelAutoZoom()
    {
        Debug.Log("Stop AutoZoom");
        if (autoZoom != null)
        {
            StopCoroutine(autoZoom);
            autoZoom = null;
        }
    }

    void StartAutoZoom()
    {
        Debug.Log("Start AutoZoom");
        timer = durationThreshold;

        // Only one coroutine runs at a time; a repeated call just refills the timer of the running
        // one.
        if (autoZoom == null)
        {
            autoZoom = PositionHoldRoutine();
            StartCoroutine(autoZoom);
        }
    }

    void UpdateZooming()
    {
        // The scale is absolute, not multiplied: zoomScaleRatio when zoomed, 1 otherwise.
        var scale = Vector3.one * (isZooming ? zoomScaleRatio : 1f);
        iTween.ScaleTo(field.gameObject, scale, zoomSpeed);

		if (!isZooming)
		{
            // Recentering on zoom-out keeps the unscaled field from being left offset by earlier
            // scrolling; this happens at once, while the scale tween is still running.
            field.anchoredPosition = Vector3.zero;
		}
	}

    /// <summary>
    /// zoomIconList needs at least two sprites: index 0 shows while zoomed, index 1 otherwise.
    /// </summary>
    private void SetZoomIconButton(bool isInZoomMode)
    {
        if (isInZoomMode)
        {
            zoomIcon.sprite = zoomIconList[0];
        }
        else
        {
            zoomIcon.sprite = zoomIconList[1];
        }
    }
}
