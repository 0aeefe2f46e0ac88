/*
 * Shows the outcome of a finished training session: a table of gains for each player, a bar for
 * each drill bonus, and a thumbs-up or thumbs-down verdict. PopulatePlayerTable drives the whole
 * view. It pulls results from the TrainingManager singleton, builds one TrainingReportNode per
 * gain, fills the drill groups and starts an iTween that animates their bars from the before
 * values to the after values. Start wires the sorting buttons found among the children to
 * SortPlayer, which reorders table rows by sibling index. Closing a player overview calls back
 * into the popup, which then rebuilds the whole table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using TMPro;
using System.Linq;

public class TrainingReportPopup : BasePopup, IPlayerOverviewCaller
{
	[SerializeField]
	private Text experiencePointText;
	[SerializeField]
	private Image statusThumbIcon;
	[SerializeField]
	private Sprite thumbUpIcon;
	[SerializeField]
	private Sprite thumbDownIcon;
	[SerializeField]
	private Text statusText;

	[SerializeField]
	private Button repeatTrainingButton;
	[SerializeField]
	private Button selectDrillButton;

	[SerializeField]
	private List<SortingButton> sortingList;
	[SerializeField]
	private RectTransform tableContent;
	[SerializeField]
	private TrainingReportNode playerNode;

	[SerializeField]
	private List<string> PositiveMessages;
	[SerializeField]
	private List<string> NegativeMessages;

	/// <summary>
	/// Inspector-set widgets for one drill bonus bar. valueBefore and valueAfter hold a level plus
	/// a fraction of a level, such as 2.8 for level 2 at 80%, and only the fractional part ever
	/// reaches the bar.
	/// </summary>
	[System.Serializable]
	public class DrillNodeGroup
	{
		public float valueBefore = 0f;
		public float valueAfter = 0f;
		public Image   bar;
		public Text    percentText;
		public Text    titleText;
		public int     displayedPercent;

		/// <summary>
		/// Keeps only the fractional part, so a value of 3.2 fills the bar to 0.2.
		/// </summary>
		public void SetUI( float value ){
			bar.fillAmount   = value % 1f;
		}

		/// <summary>
		/// Clears the animation endpoints and empties the bar; the text fields keep their last
		/// content.
		/// </summary>
		public void Reset(){
			valueBefore           = 0f;
			valueAfter            = 0f;
			bar.fillAmount        = 0f;
		}
	}

	public TrainingMainContent mainContent;

	/// <summary>
	/// Rows currently in the table. Each rebuild destroys and replaces all of them, and SortPlayer
	/// matches them back to PlayerData by ID.
	/// </summary>
	private List<TrainingReportNode> playerNodes = new List<TrainingReportNode>();

	[SerializeField]
	private List<DrillNodeGroup> drillNodeGroups = new List<DrillNodeGroup>();
	[HeaderAttribute("OldAnimation")]

	[SerializeField][System.ObsoleteAttribute("Use drillNodeGroups instead.",false)]
	private List<RectTransform> DrillNode;
	[SerializeField]
	private float barAnimationTime = 2f;

	/// <summary>
	/// Scratch list reused by SortPlayer and cleared at the start of every sort.
	/// </summary>
	private List<PlayerData> playerList = new List<PlayerData>();

	/// <summary>
	/// When suitable, shows a thumbs-up, a random positive line and only the repeat button.
	/// Otherwise it shows a thumbs-down, a negative line and only the select-drill button.
	/// </summary>
	public void SetStatusBar(bool isSuitable) {
		statusThumbIcon.sprite = isSuitable ? thumbUpIcon : thumbDownIcon; 
		statusText.text = isSuitable ? GetPositiveResultText() : GetNegativeResultText();
		repeatTrainingButton.gameObject.SetActive(isSuitable);
		selectDrillButton.gameObject.SetActive(!isSuitable);
	}

	void Start() {
		SetupSorting();
		selectDrillButton.onClick.AddListener(() => {
				mainContent.ShowSelectDrills();
				UIManager.inst.DespawnPopup("TrainingReportPopup");
				});
		repeatTrainingButton.onClick.AddListener(() => {
				// Ignores the click while isClose is set; OnEnable clears the flag each time the
				// popup is shown.
				if (isClose) {
				return;
				}
				mainContent.RepeatTraining();
				UIManager.inst.DespawnPopup("TrainingReportPopup");
				});
	}

	void OnEnable() {
		isClose = false;
	}

	void OnDisable() {

		// Star-up results are shown only when a TutorialManager exists and squad editing is not
		// forced on. Either way, every drill bar is then emptied so the next showing starts from
		// an empty bar.
		if (TutorialManager.Instance != null && !TutorialManager.Instance.AlwaysAllowEditSquad) {
			Singleton<TrainingManager>.Instance.ShowPlayersStarUp();
		}

		for (int i=0; i<drillNodeGroups.Count; i++){
			drillNodeGroups[i].Reset();
		}
	}

	/// <summary>
	/// Rebuilds the table so that changes made in the overview show up here.
	/// </summary>
	public void OnPlayerOverviewClosed( PlayerData playerData ){
		PopulatePlayerTable();
	}

	/// <summary>
	/// Order matters here. Stale squad entries are purged before PlayerGains is read, and the drill
	/// groups are filled from TrainingBonusesAfter in enumeration order. The before and after lists
	/// are then paired by index, so TrainingBonusesAfter must hold exactly as many entries as
	/// drillNodeGroups, TrainingBonusesBefore at least that many, both listed in the same drill
	/// order.
	/// </summary>
	public void PopulatePlayerTable() {
		foreach (var entry in playerNodes) {
			Destroy(entry.gameObject);
		}
		playerNodes.Clear();

		Singleton<TrainingManager>.Instance.RemoveDeletedAndUpdateSquadSelectedPlayers();
		var results = Singleton<TrainingManager>.Instance.PlayerGains;
		foreach (var entry in results) {
			var playerData = Singleton<UserManager>.Instance.SquadData.GetPlayerData(entry.PlayerID);
			TrainingReportNode node = AddNewPlayer(playerData, entry);
			playerNodes.Add(node);
		}
		int drillcount = 0;
		List<float> afterValues = new List<float>();
		foreach( var entry in Singleton<TrainingManager>.Instance.TrainingBonusesAfter ){
			SetDrillNodeData( drillNodeGroups[ drillcount++ ], entry.Key, entry.Value.Bonus );
			// Level plus PercentXP as a fraction: level 3 at 25% gives 3.25.
			afterValues.Add( entry.Value.Level + (entry.Value.PercentXP/100f) );
		}
		
		List<float> beforeValues = new List<float>();
		foreach( var entry in Singleton<TrainingManager>.Instance.TrainingBonusesBefore ){
			beforeValues.Add( entry.Value.Level + (entry.Value.PercentXP/100f) );
		}
		
		Anim_PercentDrillNode_Start( beforeValues, afterValues );
		float expGained = (Singleton<TrainingManager>.Instance.TrainingExpGained);
		// The verdict is suitable only when some XP was gained and ConditionUsed is at most 9;
		// zero XP always gives the negative verdict.
		SetStatusBar(expGained > 0 && mainContent.ConditionUsed <= 9);
		
		// Rounded to a whole number for display, so a gain of 12.6 shows as +13.
		experiencePointText.text = "+" + Mathf.RoundToInt(expGained).ToString();
		
		
		// Every button, inactive ones included, goes back to normal and descending. The Custom
		// button is then flipped to ascending and applied, so the rebuilt table starts in
		// performance-comparer order.
		SortingButton[] allSortingButton = GetComponentsInChildren<SortingButton>(true);
		foreach(SortingButton button in allSortingButton){
			button.ResetToNormal();
			button.sortType = SortType.Descending;
			if(button.buttontype == SortButtonType.Custom){
				button.sortType = SortType.Ascending;
				SortPlayer(button);
			}
		}
		
		// New rows start in view from the top rather than at the old scroll offset.
		GetComponentInChildren<ScrollRect>(true).ScrollToTop();
	}

	/// <summary>
	/// Copies the row prefab under the table content with zeroed position and unit scale. SetParent
	/// with false keeps local values rather than world ones, and the popup is passed in as the
	/// overview caller.
	/// </summary>
	private TrainingReportNode AddNewPlayer(PlayerData playerData, TrainingManager.PlayerResult playerGain) {
		var playerNodeInstance = Instantiate(playerNode);
		playerNodeInstance.transform.SetParent(tableContent, false);
		playerNodeInstance.transform.localPosition = Vector3.zero;
		playerNodeInstance.transform.localScale = Vector3.one;
		playerNodeInstance.SetPlayerData(playerData, playerGain, this);
		return playerNodeInstance;
	}

	private void SetupSorting() {
		// Includes inactive buttons, so every button's OnSorting reaches SortPlayer.
		SortingButton[] allSortingButton = GetComponentsInChildren<SortingButton>(true);
		foreach(SortingButton button in allSortingButton){
			button.OnSorting += SortPlayer;
		}
	}

	/// <summary>
	/// Sorts PlayerData taken from the rows, then moves each row to sibling index i when its player
	/// ID matches playerList[i]. The Custom type uses the performance comparer and reverses the
	/// result for descending; all other types defer to SortUserPlayers.
	/// </summary>
	private void SortPlayer(SortingButton sortButton){
		
		playerList.Clear();

		foreach (var entry in playerNodes) {
			playerList.Add(entry.Player);
		}
		if (sortButton.buttontype == SortButtonType.Custom) {
			playerList.Sort(PerformanceComparer);
			if (sortButton.sortType == SortType.Descending) {
				playerList.Reverse();
			}
		} else {
			PlayerData.SortUserPlayers(playerList, sortButton.buttontype, sortButton.sortType == SortType.Descending);
		}

		for (int i = 0; i < playerList.Count; i++) {
			foreach (var playerNode in playerNodes) {
				if (playerNode.Player.ID == playerList[i].ID) {
					playerNode.transform.SetSiblingIndex(i);
					break;
				}
			}
		}

		// Only active buttons are reset here, and the pressed button keeps its state.
		SortingButton[] allSortingButton = GetComponentsInChildren<SortingButton>();
		foreach (SortingButton button in allSortingButton) {
			if (button != sortButton) {
				button.ResetToNormal();
			}
		}
	}

	static int PerformanceComparer(PlayerData playerA, PlayerData playerB) {
		return PlayerData.PerformanceComparer(playerA, playerB);
	}
	
	/// <summary>
	/// Picks a random localization key from PositiveMessages. Integer Random.Range excludes its
	/// upper bound, so three keys give index 0, 1 or 2; an empty list falls back to the default
	/// report key.
	/// </summary>
	private string GetPositiveResultText(){
		if(PositiveMessages.Count == 0)
			return Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Train.report_positive);
		int rng = UnityEngine.Random.Range(0, PositiveMessages.Count);
		return Singleton<LocalizationManager>.Instance.GetText(PositiveMessages[rng]);
	}
	
	/// <summary>
	/// Same selection as the positive text, drawn from NegativeMessages.
	/// </summary>
	private string GetNegativeResultText(){
		if(NegativeMessages.Count == 0)
			return Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Train.report_negative);
		int rng = UnityEngine.Random.Range(0, NegativeMessages.Count);
		return Singleton<LocalizationManager>.Instance.GetText(NegativeMessages[rng]);
	}
	
	/// <summary>
	/// Copies the paired endpoints into each group, then tweens a value from 0 to 1 over one
	/// second. iTween finds the update and completion handlers by method name on this GameObject,
	/// so renaming them breaks the animation.
	/// </summary>
	private void Anim_PercentDrillNode_Start( List<float> percentBefore, List<float> percentAfter  ){
		for (int i=0; i<drillNodeGroups.Count; i++)
		{
			drillNodeGroups[i].valueBefore = percentBefore[i];
			drillNodeGroups[i].valueAfter  = percentAfter[i];
		}
		
		iTween.ValueTo( gameObject, iTween.Hash( "from", 0f,"to", 1f,  
				"time", 1f, 
				"easetype", "linear",
				"onupdate", "Anim_PercentDrillNode_Update",
				"oncomplete", "Anim_PercentDrillNode_End", "oncompletetarget", gameObject
				));
	}
	
	/// <summary>
	/// Interpolates each bar by the tween fraction. When valueAfter is below valueBefore, 1 is
	/// added so the bar runs forward through full and wraps. With before 1.6 and after 1.2 the span
	/// is 0.6: at t=0.5 the value is 1.9 and the bar shows 0.9; at t=1 it is 2.2, less 1 gives 1.2,
	/// shown as 0.2.
	/// </summary>
	private void Anim_PercentDrillNode_Update( float current_time ){
		for (int i=0; i<drillNodeGroups.Count; i++)
		{
			float value = drillNodeGroups[i].valueAfter < drillNodeGroups[i].valueBefore ?
				(drillNodeGroups[i].valueAfter + 1f - drillNodeGroups[i].valueBefore) * current_time + drillNodeGroups[i].valueBefore :
				(drillNodeGroups[i].valueAfter - drillNodeGroups[i].valueBefore) * current_time + drillNodeGroups[i].valueBefore;
			
			value = value > 1f ? value - 1f : value;
			drillNodeGroups[i].SetUI(value);
		}
	}
	
	/// <summary>
	/// Snaps each bar to the exact final fraction.
	/// </summary>
	private void Anim_PercentDrillNode_End(){
		for (int i=0; i<drillNodeGroups.Count; i++)
		{
			drillNodeGroups[i].SetUI( drillNodeGroups[i].valueAfter );
		}
	}

	/// <summary>
	/// The title is the skill key split out of camel case. The bonus is shown as a whole percent
	/// and also stored in displayedPercent.
	/// </summary>
	private void SetDrillNodeData( DrillNodeGroup drillNode, string skillName, int percent ){
		drillNode.titleText.text = skillName.ConvertCamelCase();
		SetDrillNodePercent( drillNode, percent );
	}

	private void SetDrillNodePercent( DrillNodeGroup drillNode, int percent ){
		drillNode.percentText.text = percent.ToString() + "%";
		drillNode.displayedPercent = percent;
	}

	[System.ObsoleteAttribute("Use SetDrillNodeData(DrillNodeGroup drillNode,...) instead.",false)]
	private void SetDrillNodeData(RectTransform drillNode, string skillName, int percent ){
		drillNode.Find("TitleText").GetComponent<Text>().text = skillName.ConvertCamelCase();
		drillNode.Find("PercentGroup/Bar/InnerPercent/PercentText").GetComponent<Text>().text = percent.ToString() + "%";
	}

	[System.ObsoleteAttribute("Use Anim_PercentDrillNode_Start instead.",false)]
	public void PlayAllAnimation( List<float> percentBefore, List<float> percentAfter  ){
		StartCoroutine( playAnimationSequence( percentBefore, percentAfter, barAnimationTime ) );
	}

	[System.ObsoleteAttribute("Use Anim_PercentDrillNode_Start instead.",false)]
	IEnumerator playAnimationSequence( List<float> percentBefore, List<float> percentAfter, float time ){
		float elapsedTime = 0;
		while (elapsedTime < time)
		{
			for (int i=0; i<DrillNode.Count; i++)
			{
				float barProgress = percentAfter[i] < percentBefore[i] ? 
					Mathf.Lerp(percentBefore[i], percentAfter[i]+1f, (elapsedTime/time)) : Mathf.Lerp(percentBefore[i], percentAfter[i], (elapsedTime/time));
				
				if ( i == 0 )
				print( "barProgress " + barProgress + " " + percentAfter[i] + " " + percentBefore[i]);
				barProgress = barProgress > 1f ? barProgress - 1f : barProgress;
				DrillNode[i].Find("PercentGroup/Bar").GetComponent<Image>().fillAmount = barProgress;
				elapsedTime += Time.deltaTime;
				yield return null;
			}
		}
	}
}
