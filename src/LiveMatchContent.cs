/*
 * Drives a live cricket-match scoreboard panel: team names and badges, the batting side, the two
 * batters' and the bowler's names and scores, the total and overs, runs needed in the second
 * innings, and a stack of animated status messages. The batter and bowler rows exist twice, left
 * and right. SetDisplayBatterScoreOnLeftSide picks one set and stores it in the unsuffixed fields
 * that SetBatter1, SetBatter2, SetBowler and the score updates write through, so it (usually via
 * SetBatIcon) has to run before those or the fields are still null. Scores are read from
 * Live.Instance.CurrentLiveMatchData by the IDs of the cached players. Each message is a clone of
 * the textStatus template parented under textStatusContent, and SetFadeStatusText advances the
 * animators of the clones before the newest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LiveMatchContent : MonoBehaviour {

	[SerializeField] private Text homeTeamName;
	[SerializeField] private Text awayTeamName;
	[SerializeField] private TextMeshProUGUI homeTeamNameText;
	[SerializeField] private TextMeshProUGUI awayTeamNameText;
	/// <summary>
	/// Width is set in SetHomeTeamDescription and SetAwayTeamDescription from the name's preferred
	/// width, capped at 580.
	/// </summary>
	[SerializeField] private LayoutElement homeTeamNameLayout;
	[SerializeField] private LayoutElement awayTeamNameLayout;
	[SerializeField] private SetEmblemTemplate homeTeamBadge;
	[SerializeField] private SetEmblemTemplate awayTeamBadge;
	[SerializeField] private Button awayTeamBadgeButton;
	[SerializeField] private Image homeTeamBatIcon;
	[SerializeField] private Image awayTeamBatIcon;
	/// <summary>
	/// Parent of the message clones; SetParent appends each one as the last child, so child order
	/// runs oldest to newest and both fade methods count back from childCount.
	/// </summary>
	[SerializeField] private RectTransform textStatusContent;
	/// <summary>
	/// Template cloned by AddLiveMessage; clones are activated explicitly, so the template itself
	/// can stay inactive.
	/// </summary>
	[SerializeField] private Text textStatus;

	/// <summary>
	/// Left-hand rows, selected when the home side bats (SetBatIcon passes forHome as
	/// useLeftBatter).
	/// </summary>
	[SerializeField] private RectTransform scoreDescriptionGroupL;
	[SerializeField] private RectTransform batter1ContentL;
	[SerializeField] private RectTransform batter2ContentL;
	[SerializeField] private RectTransform batter1animateL;
	[SerializeField] private RectTransform batter2animateL;
	[SerializeField] private RectTransform bowlerContentL;

	/// <summary>
	/// Right-hand rows, selected when the away side bats.
	/// </summary>
	[SerializeField] private RectTransform scoreDescriptionGroupR;
	[SerializeField] private RectTransform batter1ContentR;
	[SerializeField] private RectTransform batter2ContentR;
	[SerializeField] private RectTransform batter1animateR;
	[SerializeField] private RectTransform batter2animateR;
	[SerializeField] private RectTransform bowlerContentR;

	[SerializeField] private Text currentBallText;
	[SerializeField] private Text currentBallDescriptionText;

	[SerializeField] private RectTransform followBallGroup;
	[SerializeField] private Text followBallText;
	[SerializeField] private Text followBallDescriptionText;
	[SerializeField] private Text runToWinText;

	[Header("TextColor")]
	[SerializeField] private Color whiteColor;
	[SerializeField] private Color redColor;
	[SerializeField] private Color greenColor;

	/// <summary>
	/// Every clone made by AddLiveMessage, kept so ClearMessages can destroy them; the template is
	/// never added.
	/// </summary>
	List<Text> liveMessages = new List<Text>();

	/// <summary>
	/// Cached so scores can be looked up by player ID and so a batter swap can be replayed onto the
	/// rows by SwitchBatterContent.
	/// </summary>
	private PlayerData currentBatter1;
	private PlayerData currentBatter2;
	private PlayerData currentBowler;
    /// <summary>
    /// Aliases of whichever L or R set SetDisplayBatterScoreOnLeftSide last selected; null until it
    /// first runs.
    /// </summary>
    private RectTransform scoreDescriptionGroup;
	private RectTransform batter1Content;
	private RectTransform batter2Content;
	private RectTransform batter1animate;
	private RectTransform batter2animate;
	private RectTransform bowlerContent;
	/// <summary>
	/// Paths, relative to a row, of the Text children that the name and score helpers find and
	/// write.
	/// </summary>
	private string nameTextPath = "ScoreArea/NameText";
	private string ballTextPath = "ScoreArea/BallText";
	private string runsTextPath = "ScoreArea/RunsText";
	private string scoreTextPath = "ScoreArea/ScoreText";
	
	private void Start () {
		runToWinText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Match.runs_to_win);
	}
	
	/// <summary>
	/// Shows one side's score group and hides the other, then repoints the active-row fields at
	/// that side. If that side is already selected it returns after the SetActive calls. With
	/// alsoAssignTextFromPrevious, names, runs, balls and the bowler score are first copied from
	/// the old side's rows to the new side's; SetBatIcon passes false, so a side change from there
	/// leaves the new rows' texts as they were.
	/// </summary>
	private void SetDisplayBatterScoreOnLeftSide(bool useLeftBatter, bool alsoAssignTextFromPrevious)
	{
		scoreDescriptionGroupL.gameObject.SetActive(useLeftBatter);
		scoreDescriptionGroupR.gameObject.SetActive(!useLeftBatter);
		if (useLeftBatter)
		{
			if (scoreDescriptionGroup == scoreDescriptionGroupL)
                return;

			if (alsoAssignTextFromPrevious)
			{
                AssignTextFromOneToAnother(batter1ContentR, batter1ContentL, nameTextPath);
                AssignTextFromOneToAnother(batter2ContentR, batter2ContentL, nameTextPath);
                AssignTextFromOneToAnother(bowlerContentR, bowlerContentL, nameTextPath);
                AssignTextFromOneToAnother(batter1ContentR, batter1ContentL, runsTextPath);
                AssignTextFromOneToAnother(batter2ContentR, batter2ContentL, runsTextPath);
                AssignTextFromOneToAnother(batter1ContentR, batter1ContentL, ballTextPath);
                AssignTextFromOneToAnother(batter2ContentR, batter2ContentL, ballTextPath);
                AssignTextFromOneToAnother(bowlerContentR, bowlerContentL, scoreTextPath);
            }

            // Every later name and score write goes through these fields.
            scoreDescriptionGroup = scoreDescriptionGroupL;
            batter1Content = batter1ContentL;
			batter2Content = batter2ContentL;
			batter1animate = batter1animateL;
			batter2animate = batter2animateL;
			bowlerContent = bowlerContentL;
		}
		else
		{
			if (scoreDescriptionGroup == scoreDescriptionGroupR)
                return;

			if (alsoAssignTextFromPrevious)
			{
                AssignTextFromOneToAnother(batter1ContentL, batter1ContentR, nameTextPath);
                AssignTextFromOneToAnother(batter2ContentL, batter2ContentR, nameTextPath);
                AssignTextFromOneToAnother(bowlerContentL, bowlerContentR, nameTextPath);
                AssignTextFromOneToAnother(batter1ContentL, batter1ContentR, runsTextPath);
                AssignTextFromOneToAnother(batter2ContentL, batter2ContentR, runsTextPath);
                AssignTextFromOneToAnother(batter1ContentL, batter1ContentR, ballTextPath);
                AssignTextFromOneToAnother(batter2ContentL, batter2ContentR, ballTextPath);
                AssignTextFromOneToAnother(bowlerContentL, bowlerContentR, scoreTextPath);
            }

			scoreDescriptionGroup = scoreDescriptionGroupR;
			batter1Content = batter1ContentR;
			batter2Content = batter2ContentR;
			batter1animate = batter1animateR;
			batter2animate = batter2animateR;
			bowlerContent = bowlerContentR;
		}
	}
	
	/// <summary>
	/// Both rows must contain a Text at componentPath; an empty source leaves the target untouched,
	/// so a blank row never clears the other side.
	/// </summary>
	private void AssignTextFromOneToAnother(RectTransform from, RectTransform to, string componentPath)
    {
        Text fromText = GetTextComponent(from, componentPath);
        Text toText = GetTextComponent(to, componentPath);
        
        if (string.IsNullOrEmpty(fromText.text))
            return;

        toText.text = fromText.text;
    }
	
	/// <summary>
	/// Destroys the clones and empties the list; the template is left in place.
	/// </summary>
	public void ClearMessages()
	{
		foreach(var message in liveMessages)
		{
			Destroy(message.gameObject);
		}
		liveMessages.Clear();
	}

	public Color GetWhiteColor()
	{
		return whiteColor;
	}

	public Color GetRedColor()
	{
		return redColor;
	}

	public Color GetGreenColor()
	{
		return greenColor;
	}

	/// <summary>
	/// Clones the template, colours it and appends it under textStatusContent, then advances the
	/// older messages. Position and scale are reset so the clone sits at the parent's origin at
	/// unit scale.
	/// </summary>
	public void AddLiveMessage(string message, Color color)
	{
		Text newText = Instantiate(textStatus);
		newText.color = color;
		newText.text = message;
		newText.transform.SetParent(textStatusContent, false);
		newText.transform.localPosition = Vector3.zero;
		newText.transform.localScale = Vector3.one;
		newText.gameObject.SetActive(true);
		liveMessages.Add(newText);
		
		SetFadeStatusText();
	}

	/// <summary>
	/// Same as the coloured overload, but the clone keeps the template's colour.
	/// </summary>
	public void AddLiveMessage(string message)
	{
		Text newText = Instantiate(textStatus);
		newText.text = message;
		newText.transform.SetParent(textStatusContent, false);
		newText.transform.localPosition = Vector3.zero;
		newText.transform.localScale = Vector3.one;
		newText.gameObject.SetActive(true);
		liveMessages.Add(newText);
		
		SetFadeStatusText();
	}

	/// <summary>
	/// Forgets all three players and blanks the batter names on both sides; run, ball and bowler
	/// texts are left as they are.
	/// </summary>
	public void ResetData() {
		currentBatter1 = null;
		currentBatter2 = null;
		currentBowler = null;

		ResetBatterName(batter1ContentR);
		ResetBatterName(batter2ContentR);
		ResetBatterName(batter1ContentL);
		ResetBatterName(batter2ContentL);
	}
	
	/// <summary>
	/// Drops the cached players only when the batting side changes, judged by the home bat icon's
	/// current state. Example: home icon on and forHome false means the other side now bats, so all
	/// three references are cleared before the right-hand rows are shown.
	/// </summary>
	public void SetBatIcon(bool forHome)
	{
		if (homeTeamBatIcon.enabled != forHome)
		{
			currentBatter1 = null;
			currentBatter2 = null;
			currentBowler = null;
		}

		homeTeamBatIcon.enabled = forHome;
		awayTeamBatIcon.enabled = !forHome;

		SetDisplayBatterScoreOnLeftSide(forHome, false);
	}
	
	/// <summary>
	/// Shows the badge, sets the name and sizes its layout to the text's preferred width, capped at
	/// 580. Example: a name measuring 640 gets 580; one measuring 300 gets 300.
	/// </summary>
	public void SetHomeTeamDescription(ClubEmblemData emblem, string clubName, bool isBat) {
		homeTeamBadge.gameObject.SetActive(true);
		homeTeamBadge.SetEmblemPattern(emblem);
		homeTeamNameText.text = clubName;
		homeTeamNameLayout.enabled= true;
		if (homeTeamNameText.preferredWidth > 580f)
		{
			homeTeamNameLayout.preferredWidth = 580f;
		}
		else
		{
			homeTeamNameLayout.preferredWidth = homeTeamNameText.preferredWidth;
		}
		homeTeamBatIcon.enabled = isBat;
	}

	/// <summary>
	/// Mirror of SetHomeTeamDescription for the away side, with the same 580 cap.
	/// </summary>
	public void SetAwayTeamDescription(ClubEmblemData emblem, string clubName, bool isBat) {
		awayTeamBadge.gameObject.SetActive(true);
		awayTeamBadge.SetEmblemPattern(emblem);
		awayTeamNameText.text = clubName;
		awayTeamNameLayout.enabled= true;
		if (awayTeamNameText.preferredWidth > 580f)
		{
			awayTeamNameLayout.preferredWidth = 580f;
		}
		else
		{
			awayTeamNameLayout.preferredWidth = awayTeamNameText.preferredWidth;
		}
		awayTeamBatIcon.enabled = isBat;
	}
	
	/// <summary>
	/// Earlier listeners are removed first, so repeated calls leave one compare action for the
	/// latest pair of IDs.
	/// </summary>
	public void SetClubCompareButton(Guid homeClubID, Guid awayClubID)
	{
		awayTeamBadgeButton.onClick.RemoveAllListeners();
		awayTeamBadgeButton.onClick.AddListener (
			() => ClubCompareData.CompareClubs(homeClubID, awayClubID)
		);
	}

	/// <summary>
	/// Fires the "Next" trigger on up to three messages just before the newest: with n children it
	/// triggers indices n-4, n-3 and n-2, and touches the newest only when it is the sole child.
	/// Example: 5 children triggers 1, 2 and 3; 2 children triggers 0; 1 child triggers 0. Inactive
	/// children are skipped.
	/// </summary>
	public void SetFadeStatusText() {

		int maxChildren = textStatusContent.childCount;

		string targetAnimationParamName = "Next";
		
		if (maxChildren >= 4) {
			SetTriggerAnimatorInchild(textStatusContent, maxChildren - 4, targetAnimationParamName);
		}

		if (maxChildren >= 3) {
			SetTriggerAnimatorInchild(textStatusContent, maxChildren - 3, targetAnimationParamName);
		}

		if (maxChildren >= 2) {
			SetTriggerAnimatorInchild(textStatusContent, maxChildren - 2, targetAnimationParamName);
		} 

		if (maxChildren == 1)
		{
			SetTriggerAnimatorInchild(textStatusContent, maxChildren - 1, targetAnimationParamName);
		}
	}

	private void SetTriggerAnimatorInchild(Transform rectTransform, int childIndex, string triggerName) {
		Transform child = rectTransform.GetChild(childIndex);
		SetTriggerIfActive(child, triggerName);
	}
	
	/// <summary>
	/// Returns when the object is inactive; otherwise it expects an Animator on the object.
	/// </summary>
	private void SetTriggerIfActive(Transform trans, string triggerName) {
		
		GameObject go = trans.gameObject;

		if (! go.activeSelf || ! go.activeInHierarchy)
			return;

		Animator child_Animator = trans.GetComponent<Animator>();
		child_Animator.SetTrigger(triggerName);
	}

	/// <summary>
	/// Like SetTriggerIfActive, but jumps straight to a named state instead of setting a trigger.
	/// </summary>
	private void PlayAnimationifActive(Transform trans, string animName) {
		
		GameObject go = trans.gameObject;

		if (go.activeSelf && go.activeInHierarchy)
		{
			Animator child_Animator = trans.GetComponent<Animator>();
			child_Animator.Play(animName);
		}
	}

	/// <summary>
	/// Puts each message straight into a state by age: newest plays the base state, the next two
	/// UP1 and UP2, and all older ones UP3. Example: 5 children gives index 4 base, 3 UP1, 2 UP2, 1
	/// and 0 UP3. Called from OnEnable.
	/// </summary>
	public void ForceSetFadeStatusText() {
		for (int i = textStatusContent.childCount - 1; i >= 0; i--)
		{
			if (i == textStatusContent.childCount - 1) {

				var trans = textStatusContent.GetChild(i);

				PlayAnimationifActive(trans, "liveStatusTextAnimation");

			} else if (i == textStatusContent.childCount - 2) {

				var trans = textStatusContent.GetChild(i);

				PlayAnimationifActive(trans, "liveStatusTextAnimation_UP1");

			} else if (i == textStatusContent.childCount - 3) {

				var trans = textStatusContent.GetChild(i);

				PlayAnimationifActive(trans, "liveStatusTextAnimation_UP2");

			} else if (i <= textStatusContent.childCount - 4) {
				
				var trans = textStatusContent.GetChild(i);

				PlayAnimationifActive(trans, "liveStatusTextAnimation_UP3");

			}
    	}
	}

	/// <summary>
	/// Swaps the cached batters at once and starts the "switch" animation; the row texts keep the
	/// old order until SwitchBatterContent runs. Calling it twice swaps the references back.
	/// </summary>
	public void playSwitchBatterAnimation() {
		//change player reference
		var temp = currentBatter1;
		currentBatter1 = currentBatter2;
		currentBatter2 = temp;
		SetTriggerIfActive(scoreDescriptionGroup, "switch");
	}

	/// <summary>
	/// Triggers "batterOut" on the active score group only while it is active.
	/// </summary>
	public void playBatterOutAnimation() {

		GameObject go = scoreDescriptionGroup.gameObject;

		if (!go.activeSelf || !go.activeInHierarchy)
			return;

		SetTriggerIfActive(scoreDescriptionGroup, "batterOut");
	}

	/// <summary>
	/// Rewrites both batter rows from the cached references, already swapped by
	/// playSwitchBatterAnimation, then refreshes their runs and balls.
	/// </summary>
	public void SwitchBatterContent() {
		Debug.Log("swap batters...");
		SetBatter1(currentBatter1);
		SetBatter2(currentBatter2);
		UpdateBattersScore();
	}

	/// <summary>
	/// A null player blanks the name but leaves runs and balls; otherwise the name goes through
	/// PlayerUtils.FormatName with 11 as its third argument.
	/// </summary>
	public void SetBatter1(PlayerData playerData) {
		currentBatter1 = playerData;

		if (playerData == null) {
			ResetBatterName(batter1Content);
			return;
		}

		SetBatterName(batter1Content, currentBatter1.FirstName, currentBatter1.LastName);
	}
	
	public void SetBatter2(PlayerData playerData) {
		currentBatter2 = playerData;

		if (playerData == null) {
			ResetBatterName(batter2Content);
			return;
		}

		SetBatterName(batter2Content, currentBatter2.FirstName, currentBatter2.LastName);
	}
	
	/// <summary>
	/// Unlike the batter setters, this expects a non-null player.
	/// </summary>
	public void SetBowler(PlayerData playerData) {
		currentBowler = playerData;
		SetBowlerName(currentBowler.FirstName, currentBowler.LastName);	
	}

	/// <summary>
	/// Each cached batter is looked up by ID in the live match stats; a batter that is not set
	/// leaves its row unchanged.
	/// </summary>
	public void UpdateBattersScore() {
		if (currentBatter1 != null) {
			var playerStats = Live.Instance.CurrentLiveMatchData.Stats.GetPlayerStats(currentBatter1.ID);
			SetBatterScore(batter1Content, playerStats.RunsScored, playerStats.BallBatted);
		}
			
		if (currentBatter2 != null) {
			var playerStats = Live.Instance.CurrentLiveMatchData.Stats.GetPlayerStats(currentBatter2.ID);
			SetBatterScore(batter2Content, playerStats.RunsScored, playerStats.BallBatted); 
		}
	}
	
	/// <summary>
	/// Shows wickets against runs conceded, counting both RunsLost and ExtraLost. Example: 2
	/// wickets, 30 runs and 3 extras reads "2-33".
	/// </summary>
	public void UpdateBowlerScore() {

		if (currentBowler == null) return;
		
		var playerStats = Live.Instance.CurrentLiveMatchData.Stats.GetPlayerStats(currentBowler.ID);
		SetBowlerScore(playerStats.WicketsTaken, playerStats.RunsLost + playerStats.ExtraLost);
	}

	/// <summary>
	/// False when no batter is cached; playerData itself must be non-null.
	/// </summary>
	public bool IsBatter1(PlayerData playerData) {
		return currentBatter1 != null && (playerData.ID == currentBatter1.ID);
	}
	
	public bool IsBatter2(PlayerData playerData) {
		return currentBatter2 != null && (playerData.ID == currentBatter2.ID);
	}

	private Text GetTextComponent(RectTransform playerContent, string textComponentPath)
	{
	    return playerContent.Find(textComponentPath).GetComponent<Text>();
	}
	
	private void SetBatterName(RectTransform playerContent, string firstname, string lastname) {
		Text nameObject = playerContent.Find(nameTextPath).GetComponent<Text>();
		nameObject.text = PlayerUtils.FormatName(firstname, lastname, 11);
	}
	
	private void SetBatterScore(RectTransform playerContent, int runs, int ball) {
		Text ballObject = playerContent.Find(ballTextPath).GetComponent<Text>();
		Text runsObject = playerContent.Find(runsTextPath).GetComponent<Text>();
		
		ballObject.text = ball.ToString();
		runsObject.text = runs.ToString();
	}
	
	private void ResetBatterName(RectTransform playerContent) {
		Text nameObject = playerContent.Find(nameTextPath).GetComponent<Text>();

		nameObject.text = string.Empty;
	}
	
	private void SetBowlerName(string firstName, string lastName) {
		Text nameObject = bowlerContent.Find(nameTextPath).GetComponent<Text>();
		nameObject.text = PlayerUtils.FormatName(firstName, lastName, 11);
	}
	
	private void SetBowlerScore(int wickets, int runsLost) {
		Text scoreObject = bowlerContent.Find(scoreTextPath).GetComponent<Text>();
		scoreObject.text = string.Format("{0}-{1}", wickets, runsLost);
	}
	
	/// <summary>
	/// Shows the follow-ball group only in inning 2 and writes runs-wickets. Over 19, Ball 6 shows
	/// "20" instead of "19.6"; other times fill the localized overs format with "over.ball", e.g.
	/// Over 4, Ball 3 gives "4.3".
	/// </summary>
	public void SetScoreText(MatchTimeLine timeline, int runs, int wicketLost)
	{
		followBallGroup.gameObject.SetActive(timeline.Inning == 2);

		currentBallText.text = string.Format("{0}-{1}", runs, wicketLost);
		
		var format = LocalizationManager.Instance.GetText(LocalizationKeys.Match.overs);

		// last ball
		if (timeline.Over == 19 && timeline.Ball == 6)
		{
			currentBallDescriptionText.text = "20";
		}
		else
		{
			currentBallDescriptionText.text = string.Format(format, timeline.Over + "." + timeline.Ball);
		}
	}

	/// <summary>
	/// Negative targets are shown as 0, e.g. -5 becomes "0".
	/// </summary>
	public void SetRunToWin(MatchTimeLine timeline, int runs)
	{
		if (runs < 0)
		{
			runs = 0;
		}

		followBallGroup.gameObject.SetActive(timeline.Inning == 2);
		
		followBallText.text = runs.ToString();
	}

	/// <summary>
	/// Sets both badges and both bat icons together, so true for BatIcon lights both icons, unlike
	/// SetBatIcon.
	/// </summary>
	public void ShowIcon(bool TeamBadge,bool BatIcon)
	{
		homeTeamBadge.gameObject.SetActive(TeamBadge);
		awayTeamBadge.gameObject.SetActive(TeamBadge);
		homeTeamBatIcon.enabled = BatIcon;
		awayTeamBatIcon.enabled = BatIcon;
	}
	
	/// <summary>
	/// Message animation states are set again each time the panel is enabled.
	/// </summary>
	private void OnEnable()
	{
		ForceSetFadeStatusText();
	}
	
	private void OnDisable()
	{
		
	}
}
