/*
 * Hosts the squad screen. It first waits until the jersey manager is no longer busy, then
 * registers itself as the static instance and wires the tab, save and mode events. It then fills
 * the field view, the batting, bowler and substitutes tables and the player table from the squad
 * manager's working copy. Two slide buttons switch powerplay on the field and cross-fade between
 * the field and table views. Each later enable resets scrolls, tabs and powerplay to their
 * defaults, and other members apply display modes, the dragged-shirt template, tutorial scroll
 * locking and the unsaved-changes prompt when leaving the page.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SquadContent : MonoBehaviour
{
	public enum VIEW
	{
		FIELD,
		TABLE
	}

	/// <summary>
	/// Set only after the jersey wait finishes, so it stays null while that wait is pending.
	/// </summary>
	public static SquadContent inst = null;

	[Header("LineUP Content")]
	[SerializeField]
	private SquadLineUpTable squadLineUpTable;

	[SerializeField]
	private SquadLineupField squadLineUpField;

	[SerializeField]
	private SquadTableContent squadtableContent;

	[SerializeField]
	private RectTransform squadLineUpGroup;

	[SerializeField]
	private RectTransform squadPlayerTableGroup;

	[SerializeField]
	private CanvasGroup squadLineUpCanvas;

	[SerializeField]
	private CanvasGroup squadPlayerTableCanvas;

	[Header("Tactic Content")]
	[SerializeField]
	private TacticPage squadTacticPage;

	[Header("Regular/Powerplay Tab")]
	[SerializeField]
	private SlideButton powerplayButton;

	[SerializeField]
	private bool isPowerplay;

	[Header("Field/Table Tab")]
	[SerializeField]
	private SlideButton viewModeButton;

	[SerializeField]
	private VIEW view;

	[Header("SaveGroup")]
	[SerializeField]
	private SaveSquadPanel saveGroup;

	[SerializeField]
	private Button saveButton;

	[SerializeField]
	private Button cancelButton;

	[SerializeField]
	private TMPro.TextMeshProUGUI saveButtonText;

	[SerializeField]
	private TMPro.TextMeshProUGUI cancelButtonText;

	[Header("Moving Icon")]
	[SerializeField]
	private ShirtTemplate shirtTemplatePrefab;

	[SerializeField]
	private Material highLightMaterial;

	[Header("Scroll View")]
	[SerializeField]
	public ScrollRect scrollView;

	[SerializeField]
	private LayoutNewSquad layoutNewSquad;

	/// <summary>
	/// Captured in Start's callback and restored by ResetAllScroll, which needs both to be set.
	/// </summary>
	private ScrollRect mainScrollNest;

	private Vector2 originalMainScrollNestPos;

	/// <summary>
	/// Filled lazily by ResetAllScroll and empty until the first reset.
	/// </summary>
	private ScrollRect[] allScrollRects = new ScrollRect[0];

	private ShirtTemplate _template;

    private bool isForceSetManipulateForTutorial;

    public static SaveSquadPanel SavePanel => inst.saveGroup;

    public SquadLineupField SquadLineUpField => squadLineUpField;

    public SquadLineUpTable SquadLineUpTable => squadLineUpTable;

    public SquadTableContent SquadTableContent => squadtableContent;

    private void Start()
	{
        StartCoroutine(CheckingJerseyTexture(() =>
        {
            inst = this;

            squadLineUpCanvas = squadLineUpGroup.gameObject.GetComponent<CanvasGroup>();
            squadPlayerTableCanvas = squadPlayerTableGroup.gameObject.GetComponent<CanvasGroup>();
            SetShirtTemplate();
            powerplayButton.onChangeValue += OnSwitchPowerPlayMode;
            viewModeButton.onChangeValue += OnSwitchViewMode;
            saveButton.onClick.AddListener(OnSaveSquad);
            cancelButton.onClick.AddListener(OnCancelSaveSquad);
            squadLineUpField.OnShowConditionMode += OnShowConditionMode;
            squadLineUpField.OnShowRoleMode += OnShowRoleMode;
            // enabled here is the component's own enabled flag, and this call skips the tutorial
            // check in SetEnabledScrollViews.
            InitScrollViews(enabled);
            PopulateData();
            layoutNewSquad = base.gameObject.GetComponent<LayoutNewSquad>();
            layoutNewSquad.UpdateLayout();
            mainScrollNest = base.GetComponent<ScrollRect>();
            // The main scroll's starting offset, restored on each later enable.
            originalMainScrollNestPos = mainScrollNest.content.anchoredPosition;
            return;
        }  ));
    }

    private IEnumerator CheckingJerseyTexture(System.Action callBack)
    {
        // Checks each frame until the jersey manager is idle, then runs the callback once.
        yield return new UnityEngine.WaitWhile(() =>
        {
            return JerseyManager.inst.isBusy;
        });
        callBack();
    }


	private void OnEnable()
	{
		// While inst is null the reset is skipped, because mainScrollNest and the canvases are
		// only set up in Start's callback.
		if (inst != null)
		{
			ResetAllScroll();
			viewModeButton.SetValue(0);
			view = VIEW.FIELD;
			squadLineUpGroup.gameObject.SetActive(true);
			squadPlayerTableGroup.gameObject.SetActive(false);
			powerplayButton.SetValue(0);
			isPowerplay = false;
			squadLineUpField.SetPowerPlay(isPowerplay);
			squadtableContent.ResetPage();
		}
		if (layoutNewSquad != null)
		{
			layoutNewSquad.UpdateLayout();
		}
		// During an unfinished tutorial, SetEnabledScrollViews ignores this enable request.
		SetEnabledScrollViews(enabled: true);
		squadLineUpTable.SetPage(SquadLineUpTable.PAGE.BATTING_ORDER);
	}

	private void ResetAllScroll()
	{
		if (allScrollRects.Length <= 0)
		{
			// true includes inactive children, so hidden tables are cached too. The result also
			// contains this object's own ScrollRect, which is why the main nest is restored after
			// the loop.
			allScrollRects = base.GetComponentsInChildren<ScrollRect>(true);
		}
		foreach (ScrollRect scrollRect in allScrollRects)
		{
			scrollRect.content.anchoredPosition = new Vector2(0f, 0f);
		}
		mainScrollNest.content.anchoredPosition = originalMainScrollNestPos;
	}

	/// <summary>
	/// Fills every view from SquadManager.ManipulateSquadData. The substitutes table is given the
	/// whole line-up.
	/// </summary>
	public void PopulateData()
	{
		PopulateFieldData();
		PopulateBatsmenTable();
		PopulateBowlersTable();
		PopulateSubsTable();
		PopulatePlayerTable();
	}
    public void PopulateFieldData()
    {
        System.Collections.Generic.IEnumerable<PlayerData> lineUpPlayers = SquadManager.ManipulateSquadData.LineUpPlayers();
        squadLineUpField.PopulateData(new System.Collections.Generic.List<PlayerData>(lineUpPlayers));
    }
    public void PopulateBatsmenTable()
	{
		squadLineUpTable.battingOrderTable.PopulateData(SquadManager.ManipulateSquadData.Batters);
	}

	public void PopulateBowlersTable()
	{
		squadLineUpTable.bowlerListTable.PopulateData(SquadManager.ManipulateSquadData.Bolwers);
	}

	public void PopulateSubsTable()
	{
		squadLineUpTable.subTable.PopulateData(SquadManager.ManipulateSquadData.LineUp);
	}

	public void PopulatePlayerTable()
	{
		squadtableContent.PopulatePlayerTable(SquadManager.ManipulateSquadData.Players);
	}

	private void OnShowConditionMode()
	{
		Debug.Log("OnShowConditionMode");
		SwitchMode(JerseyPlayerUI.Mode.CONDITION_MODE);
	}

	private void OnShowRoleMode()
	{
		Debug.Log("OnShowRoleMode");
		SwitchMode(JerseyPlayerUI.Mode.ROLE_MODE);
	}

	/// <summary>
	/// Only the three line-up tables change mode; the field raises the events that lead here.
	/// </summary>
	private void SwitchMode(JerseyPlayerUI.Mode mode)
	{
		this.SquadLineUpTable.battingOrderTable.SwitchMode(mode);
		this.SquadLineUpTable.bowlerListTable.SwitchMode(mode);
		this.SquadLineUpTable.subTable.SwitchMode(mode);
	}

	private void OnSaveSquad()
	{
		Debug.Log("OnSaveSquad");
	}

	private void OnCancelSaveSquad()
	{
		Debug.Log("OnCancelSaveSquad");
	}

	/// <summary>
	/// The left position is regular play and the right is powerplay.
	/// </summary>
	private void OnSwitchPowerPlayMode()
	{
		Debug.Log("OnSwitchPowerPlayMode");
		if (powerplayButton.isLeft)
		{
			isPowerplay = false;
		}
		else
		{
			isPowerplay = true;
		}
		squadLineUpField.SetPowerPlay(isPowerplay);
	}

	private void OnSwitchViewMode()
	{
		Debug.Log("OnSwitchViewMode");
		if (viewModeButton.isLeft)
		{
			StartAnimSwitchToField();
		}
		else
		{
			StartAnimSwitchToTable();
			// The player table is refilled on each switch to the table, so it shows the current
			// working data.
			squadtableContent.PopulatePlayerTable(SquadManager.ManipulateSquadData.Players);
		}
	}

	private void StartAnimSwitchToField()
	{
		squadLineUpGroup.gameObject.SetActive(true);
		squadPlayerTableGroup.gameObject.SetActive(false);
		squadLineUpCanvas.alpha = 0f;
		squadPlayerTableCanvas.alpha = 0f;
		// iTween calls the onupdate and oncomplete handlers by method name on this object, so
		// renaming them breaks the fade. Only the incoming group fades from 0 to 1 over 0.3
		// seconds; the other group was hidden above.
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.3f, "easetype", iTween.EaseType.easeInOutQuad, "onupdate", "PlayAnimSwitchToField", "onupdatetarget", base.gameObject, "oncomplete", "EndAnimSwitchToField", "oncompletetarget", base.gameObject));
	}

	private void PlayAnimSwitchToField(float value)
	{
		squadLineUpCanvas.alpha = value;
	}

	private void EndAnimSwitchToField()
	{
		view = VIEW.FIELD;
		squadLineUpGroup.gameObject.SetActive(true);
		squadPlayerTableGroup.gameObject.SetActive(false);
	}

	private void StartAnimSwitchToTable()
	{
		squadLineUpGroup.gameObject.SetActive(false);
		squadPlayerTableGroup.gameObject.SetActive(true);
		squadLineUpCanvas.alpha = 0f;
		squadPlayerTableCanvas.alpha = 0f;
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.3f, "easetype", iTween.EaseType.easeInOutQuad, "onupdate", "PlayAnimSwitchToTable", "onupdatetarget", base.gameObject, "oncomplete", "EndAnimSwitchToTable", "oncompletetarget", base.gameObject));
	}

	private void PlayAnimSwitchToTable(float value)
	{
		squadPlayerTableCanvas.alpha = value;
	}

	private void EndAnimSwitchToTable()
	{
		view = VIEW.TABLE;
		squadLineUpGroup.gameObject.SetActive(false);
		squadPlayerTableGroup.gameObject.SetActive(true);
	}

	private void SetShirtTemplate()
	{
		_template = UnityEngine.Object.Instantiate(shirtTemplatePrefab);
		_template.Disable();
	}

	/// <summary>
	/// While the tutorial is unfinished, the highlight material is applied unless the entity
	/// already reports a tutorial highlight. Once the tutorial is finished, such a highlight is
	/// swapped back to the default material.
	/// </summary>
	private void _ShowTemplate(PlayerData playerInfo)
	{
		_template.PlayerEntity.SetData(playerInfo.ShirtNumber);
		_template.Enable();
		if (!TutorialManager.Instance.IsTutorialCompleted)
		{
			if (!_template.PlayerEntity.IsHighlightTutorial())
			{
				_template.PlayerEntity.SetMaterial(highLightMaterial);
			}
		}
		else if (_template.PlayerEntity.IsHighlightTutorial())
		{
			_template.PlayerEntity.SetDefaultMaterial();
		}
	}

	private void _HideTemplate()
	{
		_template.Disable();
	}

	public void ShowTemplate(PlayerData player)
	{
		_ShowTemplate(player);
	}

	public void HideTemplate()
	{
		_HideTemplate();
	}

	private void InitScrollViews(bool enabled)
	{
		squadLineUpTable.battingOrderTable.SetEnabledScrollViews(enabled);
		squadLineUpTable.bowlerListTable.SetEnabledScrollViews(enabled);
		squadLineUpTable.subTable.SetEnabledScrollViews(enabled);
	}

	/// <summary>
	/// During an unfinished tutorial only disabling goes through, so scrolling stays locked until
	/// the tutorial completes.
	/// </summary>
	public void SetEnabledScrollViews(bool enabled)
	{
        if (!TutorialManager.Instance.IsTutorialCompleted && enabled) {
            return;
        }

		scrollView.horizontal = enabled;
		InitScrollViews(enabled);
	}

	/// <summary>
	/// Returns false when nothing changed, so the caller can switch at once. Otherwise it shows the
	/// confirm popup, returns true and leaves the page switch to the popup's callback.
	/// </summary>
	public static bool CheckSwitchPageWithoutSavingSquadChange(string nextPage)
	{
		if (!SquadManager.IsDataChanged)
		{
			return false;
		}
		string titleText = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.squad_change_title);
		string messageText = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.squad_change_message);
		string yesText = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.squad_change_yes);
		string noText = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.squad_change_no);
		ConfirmPopup confirmPopup = UIManager.inst.SpawnPopup("ConfirmPopup") as ConfirmPopup;
		confirmPopup.SetPopup(noText, yesText);
		confirmPopup.ShowMessage(titleText, messageText, delegate(ConfirmPopup.Result result)
		{
			bool isClosed = false;
			switch (result)
			{
			// Save or discard the changes, then open the requested page below.
			case ConfirmPopup.Result.Confirm:
				SaveSquadPanel._instance.SaveSquad();
				break;
			case ConfirmPopup.Result.Cancel:
				SaveSquadPanel._instance.Cancel();
				break;
			// Closing the popup stays on the squad page: the squad tab is turned back on and the
			// requested tab off.
			case ConfirmPopup.Result.Close:
				TopMenu.Instance.Menu.GetMainMenuButton("squad").GetComponent<Toggle>().isOn = true;
				TopMenu.Instance.Menu.GetMainMenuButton(nextPage).GetComponent<Toggle>().isOn = false;
				isClosed = true;
				break;
			}
			if (!isClosed)
			{
				MainMenuButton mainMenuButton = TopMenu.Instance.Menu.GetMainMenuButton(nextPage);
				mainMenuButton.OnPageSelected();
			}
		});
		return true;
	}

    public bool IsForceSetManipulateForTutorial {
        get {
            return isForceSetManipulateForTutorial;
        }
        set {
            this.isForceSetManipulateForTutorial = value;
        }
    }

    /// <summary>
    /// Goes through the static instance rather than this object.
    /// </summary>
    public string GetTutorialFirstReservePlayerIdFound() {
        return inst.squadLineUpTable.subTable.GetFirstReservePlayer().GetPlayerID().ToString();
    }
    /// <summary>
    /// Tags the first reserve player's object with the given tag.
    /// </summary>
    public void SetTutorialTag(string targetPlayerId, string tag) {
        inst.squadLineUpTable.subTable.GetFirstReservePlayer().gameObject.tag = tag;
    }
}
