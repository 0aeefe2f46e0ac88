/*
 * Drag-and-drop screen for choosing training drills. Each frame, Update starts a drag when the
 * mouse goes down on an active drill card and moves a fading-in ghost node with the cursor. On
 * release, it drops a copy of the card into every drop area under the cursor, keeping at most one
 * node per area. Selected nodes and their slots are tracked in selectedDrills and drillsInSlot,
 * and every add or remove recomputes the condition-cost label. The TrainingManager singleton holds
 * the committed selection: OnFinished writes it, PopulateDrills rebuilds the screen from it, and
 * QuickSelectDrills fills it with random drills by intensity without touching the slots.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using TMPro;
using System.Collections.Generic;

public class TrainingSelectDrillsContent : MonoBehaviour
{
	[SerializeField]
	private Toggle battingToggle;
	[SerializeField]
	private Toggle fieldingToggle;
	[SerializeField]
	private Toggle physicalMentalToggle;
	[SerializeField]
	private ScrollRect battingContent;
	[SerializeField]
	private ScrollRect fieldingContent;
	[SerializeField]
	private ScrollRect physicalMentalContent;
	[SerializeField]
	private Button finishButton;
	[SerializeField]
	private RectTransform mainPage;
	[SerializeField]
	private TrainingSelectDrillsNode drillNode;
	[SerializeField]
	private float moveStep = 0.2f;
	[SerializeField]
	private float moveTime = 1f;
	[SerializeField]
	private RectTransform[] dropAreas;
	[SerializeField]
	private TextMeshProUGUI conditionRequiredText;
	[SerializeField]
	private TrainingDrillCardContent firstCard;
	[SerializeField]
	private ToggleGroup battingToggleGroup;
	
	[SerializeField]
	private RectTransform selectDrillsTutorial;
	private RectTransform tutorial;
	/// <summary>
	/// Condition cost for each intensity, rising in steps of 0.75 from very light to very heavy.
	/// </summary>
	private const float VERY_LIGHT_DRILL_COND_REQUIRED = 0.75f;
	private const float LIGHT_DRILL_COND_REQUIRED = 1.5f;
	private const float MEDIUM_DRILL_COND_REQUIRED = 2.25f;
	private const float HEAVY_DRILL_COND_REQUIRED = 3.0f;
	private const float VERY_HEAVY_DRILL_COND_REQUIRED = 3.75f;

	/// <summary>
	/// All drill cards under this object, inactive ones included. It is filled lazily where needed,
	/// and the name lookups below rely on it already being set.
	/// </summary>
	private TrainingDrillCardContent[] drills;
	/// <summary>
	/// Card being dragged; null when no drag is active, which is what IsDragging reports.
	/// </summary>
	private TrainingDrillCardContent draggingDrill;
	private TrainingSelectDrillsNode draggingDrillNode;
	private List<TrainingSelectDrillsNode> selectedDrills = new List<TrainingSelectDrillsNode>();
	/// <summary>
	/// Maps each drop area to the node it holds. AddDrill replaces an occupied slot, so each area
	/// has at most one entry.
	/// </summary>
	private Dictionary<RectTransform, TrainingSelectDrillsNode> drillsInSlot = new Dictionary<RectTransform, TrainingSelectDrillsNode>();
	/// <summary>
	/// Seconds since the drag began, which drives the ghost's fade-in.
	/// </summary>
	private float dragTime = 0f;

	public bool IsDragging{
		get{
			return draggingDrill != null;
		}
	}
	
	/// <summary>
	/// True after QuickSelectDrills; any manual add or remove sets it back to false.
	/// </summary>
	public bool IsQuickTrain{
		get; private set;
	}

	/// <summary>
	/// Shows only the tab whose toggle is on and resets every tab to its first page and left edge,
	/// hidden tabs included.
	/// </summary>
	public void SetSwitchContent(){
		battingContent.gameObject.SetActive( battingToggle.isOn );
		battingContent.GetComponent<ScrollSnap>().ChangePage(0);
		battingContent.horizontalNormalizedPosition = 0f;
		
		fieldingContent.gameObject.SetActive( fieldingToggle.isOn );
		fieldingContent.GetComponent<ScrollSnap>().ChangePage(0);
		fieldingContent.horizontalNormalizedPosition = 0f;
		
		physicalMentalContent.gameObject.SetActive( physicalMentalToggle.isOn );
		physicalMentalContent.GetComponent<ScrollSnap>().ChangePage(0);
		physicalMentalContent.horizontalNormalizedPosition = 0f;
	}

	void Start() {
		// Finish commits the selection before hiding this screen and returning to the main page.
		finishButton.onClick.AddListener(() => {
			OnFinished();
			gameObject.SetActive(false);
			mainPage.gameObject.SetActive(true);
		});

		drills = GetComponentsInChildren<TrainingDrillCardContent>(true);
		UpdateConditionRequired();
	}

	void Update() {
		// The title is set every frame. Input is ignored while a tutorial overlay spawned here
		// exists or while the tutorial blocks input. During a highlight, only highlighted cards
		// can be dragged.
		TopMenu.Instance.SetBackTitleText("SELECT DRILLS");
		if (tutorial != null || TutorialManager.Instance.IsBlockingInput) {
			return;
		}
		if (Input.GetMouseButtonDown(0)) {
			Vector3 mousePosition = Input.mousePosition;
			foreach (var drill in drills) {
				if (!drill.gameObject.activeInHierarchy ||
						(TutorialManager.Instance.IsHilightActive() && !TutorialManager.Instance.IsObjectHilighted(drill.transform as RectTransform))) {
					continue;
				}
				if (RectTransformUtility.RectangleContainsScreenPoint(drill.transform as RectTransform, new Vector2(mousePosition.x, mousePosition.y), Camera.main)) {
					StartDrag(drill);
				}
			}
		}
		if (Input.GetMouseButtonUp(0) && IsDragging) {
			StopDrag();
		}
		if (draggingDrillNode != null) {
			Vector2 mousePos = Input.mousePosition;
			Vector3 position;
			if (RectTransformUtility.ScreenPointToWorldPointInRectangle(transform as RectTransform, mousePos, Camera.main, out position)) {
				draggingDrillNode.transform.position = position;
			}
			dragTime += Time.deltaTime;
			var canvasGroup = draggingDrillNode.GetComponent<CanvasGroup>();
			// Alpha is dragTime times 2, so the ghost fades in over half a second: after 0.25 s it
			// is at 0.5.
			canvasGroup.alpha = Mathf.Clamp(dragTime * 2.0f, 0, 1);
		}
	}

	/// <summary>
	/// Spawns the ghost node centred on its pivot with no remove callback. It locks horizontal
	/// scrolling on all three tabs so that dragging does not scroll the cards.
	/// </summary>
	private void StartDrag(TrainingDrillCardContent drill) {
		Debug.Log("start drag");
		draggingDrill = drill;
		draggingDrillNode = Instantiate(drillNode, Vector3.zero, Quaternion.identity);
		(draggingDrillNode.transform as RectTransform).pivot = new Vector2(.5f, .5f);
		draggingDrillNode.transform.SetParent(transform, false);
		draggingDrillNode.SetDrillData(drill.drillName, drill.drillImage, drill.drillType, null);
		battingContent.horizontal = false;
		fieldingContent.horizontal = false;
		physicalMentalContent.horizontal = false;
		dragTime = 0f;
	}

	/// <summary>
	/// Drops a copy into every drop area that contains the cursor and is allowed by any active
	/// highlight, firing the drill_added tutorial event for each drop. The ghost is destroyed and
	/// scrolling restored whether or not anything was dropped.
	/// </summary>
	private void StopDrag() {
		Debug.Log("stop drag");

		Vector3 mousePosition = Input.mousePosition;
		foreach(RectTransform dropArea in dropAreas) {
			if (TutorialManager.Instance.IsHilightActive() &&
					!TutorialManager.Instance.IsObjectHilighted(dropArea)) {
				continue;
			}
			if (RectTransformUtility.RectangleContainsScreenPoint(dropArea, new Vector2(mousePosition.x, mousePosition.y), Camera.main)) {
				var drillNode = AddDrill(dropArea, draggingDrill);
				drillNode.transform.SetParent(dropArea, false);

				TutorialManager.Instance.BroadcastFSMEvent("drill_added");
			}
		}

		draggingDrill = null;
		Destroy(draggingDrillNode.gameObject);
		battingContent.horizontal = true;
		fieldingContent.horizontal = true;
		physicalMentalContent.horizontal = true;
	}

	/// <summary>
	/// An occupied slot has its old node removed first. The new node gets OnRemoveDrill as its
	/// remove callback and the card as drillCard; the caller must parent it into the slot.
	/// </summary>
	private TrainingSelectDrillsNode AddDrill(RectTransform dropArea, TrainingDrillCardContent drill) {
		if (drillsInSlot.ContainsKey(dropArea)) {
			OnRemoveDrill(drillsInSlot[dropArea]);
		}
		Debug.Log("drill added: " + drill.drillName);
		var drillNode = Instantiate(this.drillNode, Vector3.zero, Quaternion.identity);
		drillNode.SetDrillData(drill.drillName, drill.drillImage, drill.drillType, OnRemoveDrill);
		drillNode.drillCard = drill;
		selectedDrills.Add(drillNode);
		UpdateConditionRequired();
		drillsInSlot.Add(dropArea, drillNode);
		IsQuickTrain = false;
		return drillNode;
	}

	/// <summary>
	/// Sums the cost of the selected nodes; a light and a heavy drill give 1.5 + 3.0, shown as
	/// 4.50%.
	/// </summary>
	private void UpdateConditionRequired() {
		var conditionRequired = 0.0f;
		foreach (var drill in selectedDrills) {
			conditionRequired += GetConditionRequiredForDrillIntensity(drill.drillCard.intensity);
		}
		conditionRequiredText.text = string.Format("{0:N2}%", conditionRequired);
	}

	/// <summary>
	/// Unlike the label, this sums over the manager's committed drill names, counting the first
	/// card with each name. It can therefore differ from the on-screen selection until Finish is
	/// pressed.
	/// </summary>
	public float GetConditionRequired() {
		var conditionRequired = 0.0f;
		foreach (var drillName in Singleton<TrainingManager>.Instance.SelectedDrills()) {
			foreach (var drill in drills) {
				if (drill.drillName == drillName) {
					conditionRequired += GetConditionRequiredForDrillIntensity(drill.intensity);
					break;
				}
			}
		}
		return conditionRequired;
	}

	/// <summary>
	/// Finds the node's slot by reverse lookup over drillsInSlot, then destroys the node and
	/// refreshes the cost. This serves both as the node's remove callback and as the replace step
	/// in AddDrill.
	/// </summary>
	private void OnRemoveDrill(TrainingSelectDrillsNode drill) {
		Debug.Log("drill removed: " + drill.drillCard.drillName);
		selectedDrills.Remove(drill);
		RectTransform drillSlot = null;
		foreach(var entry in drillsInSlot) {
			if (entry.Value != drill) {
				continue;
			}
			drillSlot = entry.Key;
			break;
		}
		drillsInSlot.Remove(drillSlot);


		Destroy(drill.gameObject);
		UpdateConditionRequired();
		IsQuickTrain = false;
	}

	/// <summary>
	/// Replaces the manager's drills with the selected names in the order they were added, not in
	/// drop-area order.
	/// </summary>
	private void OnFinished() {
		Debug.Log("finish select drills for training");
		Singleton<TrainingManager>.Instance.ClearSelectedDrills();
		foreach(var drill in selectedDrills) {
			Singleton<TrainingManager>.Instance.AddDrill(drill.drillCard.drillName);
		}
	}
	
	/// <summary>
	/// Creates at most one tutorial overlay under the main canvas; while it exists, Update ignores
	/// input.
	/// </summary>
	private void OnTutorialButtonPress(){
		if( tutorial == null ){
			tutorial = Instantiate( selectDrillsTutorial, UIManager.inst.canvas.GetComponent<Transform>() );
			tutorial.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Rebuilds the slots from the manager each time the screen opens and always starts on the
	/// batting tab.
	/// </summary>
	void OnEnable() {
		TopMenu.Instance.RegisterOnBackButtonPressedCallback(OnBackButtonPressed);
		PopulateDrills();
		battingToggle.isOn = true;
		fieldingToggle.isOn = false;
		physicalMentalToggle.isOn = false;
		SetSwitchContent();
	}

	void OnDisable() {
		TopMenu.Instance.UnregisterOnbackButtonPressedCallback(OnBackButtonPressed);
	}

	/// <summary>
	/// Back discards unsaved edits by rebuilding from the manager's selection before returning to
	/// the main page.
	/// </summary>
	void OnBackButtonPressed() {
		PopulateDrills();
		TopMenu.Instance.SetSubtitleMode(false);
		gameObject.SetActive(false);
		mainPage.gameObject.SetActive(true);
	}

	/// <summary>
	/// Destroys every current node, then places each committed drill name into the next drop area
	/// in turn. Every card whose name matches takes its own slot, so the manager's list must not
	/// need more slots than dropAreas holds. Because AddDrill clears IsQuickTrain, reopening the
	/// screen after a quick selection that placed any drill resets that flag.
	/// </summary>
	void PopulateDrills() {
		foreach (var selectedDrill in selectedDrills) {
			Destroy(selectedDrill.gameObject);
		}
		selectedDrills.Clear();

		foreach (var drillInSlot in drillsInSlot) {
			Destroy(drillInSlot.Value.gameObject);
		}

		drillsInSlot.Clear();

		if(drills == null)
			drills = GetComponentsInChildren<TrainingDrillCardContent>(true);

		int index = 0;
		foreach (var drillName in Singleton<TrainingManager>.Instance.SelectedDrills()) {
			foreach (var drill in drills) {
				if (drill.drillName == drillName) {
					var node = AddDrill(dropAreas[index], drill);
					node.transform.SetParent(dropAreas[index], false);
					index++;
				}
			}
		}
		UpdateConditionRequired();
	}

	/// <summary>
	/// Any intensity not listed here yields 0.
	/// </summary>
	private float GetConditionRequiredForDrillIntensity(TrainingDrillCardContent.Intensity intensity) {

		switch (intensity) {
			case TrainingDrillCardContent.Intensity.VeryLight:
				return VERY_LIGHT_DRILL_COND_REQUIRED;
			case TrainingDrillCardContent.Intensity.Light:
				return LIGHT_DRILL_COND_REQUIRED;
			case TrainingDrillCardContent.Intensity.Medium:
				return MEDIUM_DRILL_COND_REQUIRED;
			case TrainingDrillCardContent.Intensity.Heavy:
				return HEAVY_DRILL_COND_REQUIRED;
			case TrainingDrillCardContent.Intensity.VeryHeavy:
				return VERY_HEAVY_DRILL_COND_REQUIRED;
		}
		return 0f;
	}
	
	/// <summary>
	/// Writes straight to the manager without creating nodes. Each listed intensity needs at least
	/// one matching card, since GetRandomDrill returns null otherwise.
	/// </summary>
	public void QuickSelectDrills(List<TrainingDrillCardContent.Intensity> intensityList) {
		Singleton<TrainingManager>.Instance.ClearSelectedDrills();

		foreach (TrainingDrillCardContent.Intensity intensity in intensityList)
		{
			Singleton<TrainingManager>.Instance.AddDrill(GetRandomDrill(intensity).drillName);	
		}
		IsQuickTrain = true;
	}

	/// <summary>
	/// Works in two passes: count the cards of the given intensity, pick a random index below that
	/// count, then return the card at that position among the matches. With three matches,
	/// Random.Range(0, 3) yields 0, 1 or 2; with none, the method returns null.
	/// </summary>
	private TrainingDrillCardContent GetRandomDrill(TrainingDrillCardContent.Intensity intensity) {
		if(drills == null)
			drills = GetComponentsInChildren<TrainingDrillCardContent>(true);

		int drillCount = 0;
		foreach (TrainingDrillCardContent _drill in drills) {
			if(_drill.intensity == intensity){
				drillCount++;
			}
		}
		int targetIndex = Random.Range(0, drillCount);
		int matchIndex = 0;
		foreach (TrainingDrillCardContent _drill in drills) {
			if(_drill.intensity != intensity){
				continue;
			}

			if(matchIndex == targetIndex){
				return _drill;
			}
			matchIndex++;
		}

		return null;
	}

	/// <summary>
	/// Unknown names fall back to Batting.
	/// </summary>
	public TrainingSelectDrillsNode.DrillType GetDrillTypeFromName(string drillName) {
		foreach (var drill in drills) {
			if (drill.drillName == drillName) {
				return drill.drillType;
			}
		}
		return TrainingSelectDrillsNode.DrillType.Batting;
	}

	/// <summary>
	/// Returns null when no card has the name.
	/// </summary>
	public Image GetDrillImageFromName(string drillName) {
		foreach (var drill in drills) {
			if (drill.drillName == drillName) {
				return drill.drillImage;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns 0 for an unknown name.
	/// </summary>
	public float GetConditionRequired(string drillName) {
		foreach (var drill in drills) {
			if (drill.drillName == drillName) {
				return GetConditionRequiredForDrillIntensity(drill.intensity);
			}
		}
		return 0.0f;
	}

	/// <summary>
	/// Setting the first card's Toggle on requests the back face; the front variant turns it off.
	/// </summary>
	public void PlayFirstDrillFlipBackAnimation(){
		firstCard.GetComponent<Toggle>().isOn = true;
	}
	
	public void PlayFirstDrillFlipFrontAnimation(){
		firstCard.GetComponent<Toggle>().isOn = false;
	}

	/// <summary>
	/// Returns to the batting tab at its left edge with no batting card toggled on.
	/// </summary>
	public void ResetSelectDrill(){
		battingToggle.isOn = true;
		battingContent.horizontalNormalizedPosition = 0;
		battingToggleGroup.SetAllTogglesOff();
	}
}
