/*
 * Drives a player overview panel where the user picks how many health, morale and rest packs to
 * spend on a player, previews the result and then applies it. Outside code seeds the current
 * values through SetInjuryBar, SetMoraleBar and SetConditionBar. These reset the selection and
 * compute a maximum for each category. The plus and minus listeners wired in Start then move the
 * selection counters within those limits, and after every change a preview method redraws the
 * affected bar while UpdateTotalCost refreshes pack counts and decides which action buttons show.
 * Applying runs RecoverPlayerRoutine, either straight from a hire button or after a rewarded video
 * ad when exactly one pack is selected, and it spends packs one category at a time, waiting for
 * TrainingManager to go idle between steps.
 */
using System.Collections;
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;


public class PlayerViewOverviewDefault : MonoBehaviour
{
	[SerializeField] private Button cancelButton;
	[SerializeField] private Button videoButton;
	[SerializeField] private Button hireShortButton;
	[SerializeField] private Button hireLongButton;
	[SerializeField] private Button injuryDecreaseButton;
	[SerializeField] private Button injuryIncreaseButton;
	[SerializeField] private Button moraleDecreaseButton;
	[SerializeField] private Button moraleIncreaseButton;
	[SerializeField] private Button conditionDecreaseButton;
	[SerializeField] private Button conditionIncreaseButton;
	[SerializeField] private Text recoverText;
	[SerializeField] private Text injuryText;
	[SerializeField] private Image moraleIcon;
	[SerializeField] private Text moraleStatus;
	[SerializeField] private Image conditionProgress;
	[SerializeField] private Image conditionHilight;
	[SerializeField] private Text conditionPercent;
	/// <summary>
	/// Indexed from best to worst condition: index 0 is used for 80–100 percent and index 4 for
	/// 0–19 percent, so the list needs at least five entries.
	/// </summary>
	[SerializeField] private System.Collections.Generic.List<Color> conditionColor;
	/// <summary>
	/// Indexed by morale minus one for morale 1 to 5, so five sprites are needed; moraleText uses
	/// the same indexing and holds localization keys that are passed to GetText, not display text.
	/// </summary>
	[SerializeField] private System.Collections.Generic.List<Sprite> moraleSprite;
	[SerializeField] private System.Collections.Generic.List<string> moraleText;
	[SerializeField] private int moraleAmountStatus = 3;
	[SerializeField] private int conditionAmountPercent;
	[SerializeField] private int injuryFitStatus;
	[SerializeField] private Image conditionBar;
	[SerializeField] private Image moraleBar;
	[SerializeField] private Image InjuryBar;
	/// <summary>
	/// disableColor marks a bar whose stat needs no recovery (condition 100, morale 5, or no injury
	/// when seeded), and enableColor marks a bar that can still be improved.
	/// </summary>
	[SerializeField] private Color disableColor;
	[SerializeField] private Color enableColor;
	/// <summary>
	/// Upper morale bound used for button states and the pack cap; SetMoraleStatus only knows
	/// levels 1 to 5 and logs any other value as an error.
	/// </summary>
	[SerializeField] private int maxMorale = 5;

	/// <summary>
	/// Short and long variants mirror each other; UpdateTotalCost writes the same counts to both,
	/// and the hire button layout decides which set is visible.
	/// </summary>
	[SerializeField] private Text requiredHealthPackTextShort;
	[SerializeField] private Text requiredMoralePackTextShort;
	[SerializeField] private Text requiredRestPackTextShort;

	[SerializeField] private Text requiredHealthPackTextLong;
	[SerializeField] private Text requiredMoralePackTextLong;
	[SerializeField] private Text requiredRestPackTextLong;

	[SerializeField] private Image requiredHealthPackIconShort;
	[SerializeField] private Image requiredMoralePackIconShort;
	[SerializeField] private Image requiredRestPackIconShort;

	[SerializeField] private Image requiredHealthPackIconLong;
	[SerializeField] private Image requiredMoralePackIconLong;
	[SerializeField] private Image requiredRestPackIconLong;

	[SerializeField] private RectTransform playerViewTutorial;

	/// <summary>
	/// Rewarded-video placement per pack type; GetAdsPlacement only picks one when the whole
	/// selection is a single pack.
	/// </summary>
	[SerializeField] private string AdPlacementForHealthPack = "DefaultRewardedVideo";
	[SerializeField] private string AdPlacementForRestPack = "DefaultRewardedVideo";
	[SerializeField] private string AdPlacementForMoralePack = "DefaultRewardedVideo";

	[SerializeField] private Text weightTitle;
	[SerializeField] private Text heightTitle;
	[SerializeField] private Text handTitle;
	[SerializeField] private Text injuriesTitle;
	[SerializeField] private Text moraleTitle;
	[SerializeField] private Text conditionTitle;
	[SerializeField] private Text buttonDescription;
	[SerializeField] private Text injuriesDescription;
	[SerializeField] private Text moraleDescription;
	[SerializeField] private Text conditionDescription;
	[SerializeField] private Text injurySubTitle;

	/// <summary>
	/// Source of the player data that is read before recovery and reloaded after it; it must be
	/// assigned before any recovery runs.
	/// </summary>
	public PlayerViewPopup playerViewPopup;

	/// <summary>
	/// Injury state: the remaining days from SetInjuryBar, the days the user has chosen to heal,
	/// and the cap for that choice, which equals the remaining days.
	/// </summary>
	private int currentInjuryDays;
	private int injuryDaysToReduce;
	private int maxReducibleInjuryDays;

	/// <summary>
	/// Morale state: the current level, the packs chosen, and the cap, which is the smaller of the
	/// gap to maxMorale and the configured pack limit.
	/// </summary>
	private int currentMorale;
	private int selectedMoralePack;
	private int maxRequiredMoralePacks;

	/// <summary>
	/// Condition state in percent: the current value, the rest packs chosen, and how many packs it
	/// takes to reach 100.
	/// </summary>
	private int currentCondition;
	private int selectedRestPack;
	private int maxSelectableRestPacks;

	/// <summary>
	/// Instance of the tutorial prefab, created once and reused.
	/// </summary>
	private RectTransform tutorial;

	private void Start()
	{
		// Runs before the listeners are wired so the counters and buttons start out consistent
		// with the all-zero selection.
		UpdateTotalCost();

		// Each minus listener re-enables the matching plus button and disables itself once the
		// count reaches zero; the count does not go below zero only because the button is
		// non-interactable at zero.
		conditionDecreaseButton.onClick.AddListener(() =>
		{
			selectedRestPack--;
			conditionIncreaseButton.interactable = true;
			conditionDecreaseButton.interactable = selectedRestPack > 0;

			UpdateConditionPreview();
			UpdateTotalCost();
		});

		// Plus disables itself at the cap from SetConditionBar; for example, 45 percent with 20
		// per pack gives a cap of 3.
		conditionIncreaseButton.onClick.AddListener(() =>
		{
			selectedRestPack++;
			conditionDecreaseButton.interactable = true;
			conditionIncreaseButton.interactable = selectedRestPack < maxSelectableRestPacks;

			UpdateConditionPreview();
			UpdateTotalCost();
		});

		moraleDecreaseButton.onClick.AddListener(() =>
		{
			selectedMoralePack--;
			moraleIncreaseButton.interactable = true;
			moraleDecreaseButton.interactable = selectedMoralePack > 0;

			UpdateMoralePreview();
			UpdateTotalCost();
		});

		moraleIncreaseButton.onClick.AddListener(() =>
		{
			selectedMoralePack++;
			moraleDecreaseButton.interactable = true;
			moraleIncreaseButton.interactable = selectedMoralePack < maxRequiredMoralePacks;

			UpdateMoralePreview();
			UpdateTotalCost();
		});

		// After decrementing, the value is held below the configured MaxInjuryDays; with a maximum
		// of 10, going from 13 to 12 gives 12 >= 10, so the value becomes 9.
		injuryDecreaseButton.onClick.AddListener(() =>
		{
			injuryDaysToReduce--;
			var maxDays = Singleton<DataManager>.Instance.InAppItemSettings.MaxInjuryDays;
			if (injuryDaysToReduce >= maxDays)
			    injuryDaysToReduce = maxDays-1;

			injuryIncreaseButton.interactable = true;
			injuryDecreaseButton.interactable = injuryDaysToReduce > 0;

			UpdateInjuryPreview();
			UpdateTotalCost();
		});

		// When the incremented count reaches MaxInjuryDays it jumps to maxReducibleInjuryDays,
		// selecting the whole remaining injury at once. For example, with a maximum of 7 and 12
		// injury days, going from 6 to 7 snaps to 12, and 12 < 12 is false, so plus is disabled.
		injuryIncreaseButton.onClick.AddListener(() =>
		{
			injuryDaysToReduce++;
			var maxDays = Singleton<DataManager>.Instance.InAppItemSettings.MaxInjuryDays;
			if (injuryDaysToReduce >= maxDays)
			    injuryDaysToReduce = maxReducibleInjuryDays;

			injuryDecreaseButton.interactable = true;
			injuryIncreaseButton.interactable = injuryDaysToReduce < maxReducibleInjuryDays;

			UpdateInjuryPreview();
			UpdateTotalCost();
		});

		// Both hire buttons start the same recovery; only their visibility differs, based on how
		// many pack types are selected.
		hireLongButton.onClick.AddListener(RecoverPlayer);
		hireShortButton.onClick.AddListener(RecoverPlayer);
		videoButton.onClick.AddListener(HandleWatchVideoAndRecover);
		cancelButton.onClick.AddListener(ResetSelectedRecovery);

		PrepareLocalization();
	}

	/// <summary>
	/// Fills the static labels from LocalizationManager once at start. Section titles are
	/// upper-cased, and button captions are found in each button's children, including inactive
	/// ones.
	/// </summary>
	private void PrepareLocalization()
	{
		LocalizationManager service = Singleton<LocalizationManager>.Instance;

		this.weightTitle.text = service.GetText(LocalizationKeys.Menu.weight);
		this.heightTitle.text = service.GetText(LocalizationKeys.Menu.height);
		this.handTitle.text = service.GetText(LocalizationKeys.Menu.hand);
		this.injuriesTitle.text = service.GetText(LocalizationKeys.Menu.injuries).ToUpper();
		this.moraleTitle.text = service.GetText(LocalizationKeys.Menu.morale).ToUpper();
		this.conditionTitle.text = service.GetText(LocalizationKeys.Menu.condition).ToUpper();

		this.moraleDescription.text = service.GetText(LocalizationKeys.Menu.you_improve_player_morale);
		this.conditionDescription.text = service.GetText(LocalizationKeys.Menu.you_improve_player_condition);

		Text cancelText = this.cancelButton.GetComponentInChildren<Text>(true);
		cancelText.text = service.GetText(LocalizationKeys.Menu.cancel);

		Text videoText = this.videoButton.GetComponentInChildren<Text>(true);
		videoText.text = service.GetText(LocalizationKeys.Menu.get_free_button);

		this.buttonDescription.text = service.GetText(LocalizationKeys.Menu.hireText);

		Text shortHireText = this.hireShortButton.GetComponentInChildren<Text>(true);
		shortHireText.text = service.GetText(LocalizationKeys.Menu.hire);

		Text longHireText = this.hireLongButton.GetComponentInChildren<Text>(true);
		longHireText.text = service.GetText(LocalizationKeys.Menu.hire);

		this.injurySubTitle.text = service.GetText(LocalizationKeys.Menu.injury);
	}

	public void PlayTutorial()
	{
	}

	/// <summary>
	/// Creates the tutorial overlay under the UI canvas only on the first press and moves it last
	/// among its siblings so it draws on top; later presses leave the existing instance alone.
	/// </summary>
	private void OnTutorialButtonPress()
	{
		if (tutorial == null)
		{
			tutorial = GameObject.Instantiate(playerViewTutorial, UIManager.inst.canvas.GetComponent<Transform>());
			tutorial.SetAsLastSibling();
			tutorial.gameObject.SetActive(true);
		}
	}

	private void HandleWatchVideoAndRecover()
	{
		StartCoroutine(WatchVideoAndRecoverRoutine());
	}

	/// <summary>
	/// Plays a rewarded video for a single-pack selection and recovers only after a reward is
	/// reported. Every failure path refreshes the cost view and exits without spending anything: no
	/// placement, rewards or placement unavailable, the ad not starting, or no reward name.
	/// </summary>
	private IEnumerator WatchVideoAndRecoverRoutine()
	{
		var placement = GetAdsPlacement();
		if (placement == null || VideoAdsManager.Instance.IsVideoRewardsAvailable == false || VideoAdsManager.Instance.IsPlacementAvailable(placement) == false)
		{
			UpdateTotalCost();
			yield break;
		}

		var adFinished = false;
		if (VideoAdsManager.Instance.ShowVideoAds(placement, () => { adFinished = true; }) == false)
		{
			UpdateTotalCost();
			yield break;
		}

		// Suspends until the ad's completion callback sets the flag; if the callback never fires,
		// the routine stays suspended.
		yield return new WaitUntil(() => adFinished);
		// A null reward name is treated as no reward, so recovery is skipped.
		if (VideoAdsManager.Instance.RewardNameFromLastVideo == null)
		{
			UpdateTotalCost();
			yield break;
		}

		RecoverPlayer();

		// The analytics event is logged as a condition restore whichever pack type the single
		// selected pack was.
		AnalyticManager.Instance.WatchVideoAds(AnalyticManager.AdsRewardsBenefit.ConditionRestore);
	}

	private void RecoverPlayer()
	{
		StartCoroutine(RecoverPlayerRoutine());
	}

	/// <summary>
	/// Clears all three selections and rebuilds the button states from the stored current values;
	/// it also runs at the end of every recovery. Condition is set instantly through
	/// ResetConditionPreview rather than animated.
	/// </summary>
	public void ResetSelectedRecovery()
	{
		injuryDaysToReduce = 0;
		selectedRestPack = 0;
		selectedMoralePack = 0;

		injuryIncreaseButton.interactable = currentInjuryDays >= 1;
		moraleIncreaseButton.interactable = currentMorale < maxMorale;
		conditionIncreaseButton.interactable = currentCondition < 100;

		injuryDecreaseButton.interactable = false;
		moraleDecreaseButton.interactable = false;
		conditionDecreaseButton.interactable = false;

		ResetConditionPreview();
		UpdateInjuryPreview();
		UpdateMoralePreview();
		UpdateTotalCost();
	}

	/// <summary>
	/// Applies the selected packs in order: health, then morale, then rest. It waits for
	/// TrainingManager.IsBusy to clear before and after each use so pack operations never overlap,
	/// then asks the popup to reload player data and waits for that as well.
	/// </summary>
	private IEnumerator RecoverPlayerRoutine()
	{
		//preserve injury, morale, and condition value
		UIManager.inst.SpawnPopup("LoaderPopup");
		// Before-values are captured before any pack is applied so analytics can report the
		// change.
		var playerData = playerViewPopup.GetPlayerData();
		var beforeInjury = playerData.RecoveryRemain;
		var beforeCondition = playerData.ConditionInt;
		var beforeMorale = playerData.Morale;

		//wait for previous task to be done
		yield return new WaitUntil(() => Singleton<TrainingManager>.Instance.IsBusy == false);

		// The morale and rest counts are copied for analytics; the checks that follow read the
		// fields directly, which stay unchanged until ResetSelectedRecovery runs at the end.
		var requiredHealthPacks = GetRequiredHealthPacks();
		var moralePacksUsed = selectedMoralePack;
		var restPacksUsed = selectedRestPack;
		if (requiredHealthPacks > 0)
		    Singleton<TrainingManager>.Instance.UseHealthPack(playerViewPopup.GetPlayerData(), requiredHealthPacks);

		yield return new WaitUntil(() => Singleton<TrainingManager>.Instance.IsBusy == false);
		if (selectedMoralePack > 0)
		    Singleton<TrainingManager>.Instance.UseMoralePack(playerViewPopup.GetPlayerData(), selectedMoralePack);

		yield return new WaitUntil(() => Singleton<TrainingManager>.Instance.IsBusy == false);
		if (selectedRestPack > 0)
		    Singleton<TrainingManager>.Instance.UseRestPack(playerViewPopup.GetPlayerData(), selectedRestPack);

		yield return new WaitUntil(() => Singleton<TrainingManager>.Instance.IsBusy == false);

		// Reloads player data so the rest analytics can read the post-recovery condition as the
		// after value.
		playerViewPopup.UpdatePlayerData();

		yield return new WaitUntil(() => playerViewPopup.IsBusy == false);

		if (requiredHealthPacks > 0)
		    AnalyticManager.Instance.HealPlayer(requiredHealthPacks, beforeInjury);

		if (moralePacksUsed > 0)
		    AnalyticManager.Instance.BoostMorale(moralePacksUsed, beforeMorale);

		if (restPacksUsed > 0)
		    AnalyticManager.Instance.RestPlayer(restPacksUsed, beforeCondition, playerViewPopup.GetPlayerData().ConditionInt);

		// Clears the selection so the panel shows the recovered state with nothing chosen.
		ResetSelectedRecovery();
		UpdateTotalCost();

		TopMenu.Instance.Menu.UpdateNotifications(TimeSpan.Zero);
		yield break;
	}

	/// <summary>
	/// Health packs are not chosen directly; the in-app item settings convert the chosen injury
	/// days into a pack count.
	/// </summary>
	private int GetRequiredHealthPacks()
	{
		return Singleton<DataManager>.Instance.InAppItemSettings.GetRequiredHealthPackForInjury(injuryDaysToReduce);
	}

	/// <summary>
	/// Returns a placement only when exactly one pack in total is selected, checking health, then
	/// morale, then rest. For example, one health pack alone gives AdPlacementForHealthPack, while
	/// one morale plus one rest sums to 2 and gives null.
	/// </summary>
	private string GetAdsPlacement()
	{
		var requiredHealthPackCount = GetRequiredHealthPacks();
		var packSum = requiredHealthPackCount + selectedRestPack + selectedMoralePack;
		if (packSum == 1)
		{
			if (requiredHealthPackCount == 1)
				return AdPlacementForHealthPack;
			else if (selectedMoralePack == 1)
				return AdPlacementForMoralePack;
			else if (selectedRestPack == 1)
				return AdPlacementForRestPack;
		}

		return null;
	}

	/// <summary>
	/// Mirrors the counts into both the short and long layouts and hides each icon and number whose
	/// count is zero.
	/// </summary>
	private void UpdateTotalCost()
	{
		int currentHealthPackCount = GetRequiredHealthPacks();

		this.requiredHealthPackTextLong.text = currentHealthPackCount.ToString();
		this.requiredMoralePackTextLong.text = selectedMoralePack.ToString();
		this.requiredRestPackTextLong.text = selectedRestPack.ToString();
		this.requiredHealthPackTextShort.text = this.requiredHealthPackTextLong.text;
		this.requiredMoralePackTextShort.text = this.requiredMoralePackTextLong.text;
		this.requiredRestPackTextShort.text = this.requiredRestPackTextLong.text;
		this.requiredHealthPackIconLong.gameObject.SetActive(currentHealthPackCount > 0);
		this.requiredMoralePackIconLong.gameObject.SetActive(selectedMoralePack > 0);
		this.requiredRestPackIconLong.gameObject.SetActive(selectedRestPack > 0);
		this.requiredHealthPackTextLong.gameObject.SetActive(currentHealthPackCount > 0);
		this.requiredMoralePackTextLong.gameObject.SetActive(selectedMoralePack > 0);
		this.requiredRestPackTextLong.gameObject.SetActive(selectedRestPack > 0);
		this.requiredHealthPackIconShort.gameObject.SetActive(currentHealthPackCount > 0);
		this.requiredMoralePackIconShort.gameObject.SetActive(selectedMoralePack > 0);
		this.requiredRestPackIconShort.gameObject.SetActive(selectedRestPack > 0);
		this.requiredHealthPackTextShort.gameObject.SetActive(currentHealthPackCount > 0);
		this.requiredMoralePackTextShort.gameObject.SetActive(selectedMoralePack > 0);
		this.requiredRestPackTextShort.gameObject.SetActive(selectedRestPack > 0);

		// count is the number of pack types in use, from 0 to 3, not the number of packs.
		int count = 0;
		if (currentHealthPackCount > 0)
			count++;

		if (selectedMoralePack > 0)
			count++;

		if (selectedRestPack > 0)
			count++;

		// The video button can be visible yet non-interactable: it shows whenever a single-pack
		// placement exists, but it is clickable only if rewards and that placement are available.
		var placement = GetAdsPlacement();
		this.hireShortButton.interactable = count > 0;
		this.hireLongButton.interactable = count > 0;
		this.cancelButton.interactable = count > 0;
		this.videoButton.interactable = !string.IsNullOrEmpty(placement) && VideoAdsManager.Instance.IsVideoRewardsAvailable && VideoAdsManager.Instance.IsPlacementAvailable(placement);

		// When anything is selected, exactly one hire button is shown: the short one for a single
		// pack type and the long one for two or three. For example, two rest packs alone give
		// count 1 and the short button.
		this.hireShortButton.gameObject.SetActive(this.hireShortButton.interactable && count < 2);
		this.hireLongButton.gameObject.SetActive(this.hireLongButton.interactable && !(count < 2));
		this.cancelButton.gameObject.SetActive(this.cancelButton.interactable);
		this.recoverText.gameObject.SetActive(this.cancelButton.interactable);
		this.videoButton.gameObject.SetActive(!string.IsNullOrEmpty(placement));
	}

	/// <summary>
	/// Seeds condition in percent and computes how many rest packs are needed to reach 100; for
	/// example, 45 percent with 20 per pack gives ceil(55 / 20) = 3, and 100 percent gives 0 with
	/// plus disabled.
	/// </summary>
	public void SetConditionBar(int percent)
	{
		SetConditionStatus(percent);
		conditionDecreaseButton.interactable = false;
		conditionIncreaseButton.interactable = percent < 100;
		this.currentCondition = percent;

		selectedRestPack = 0;
		maxSelectableRestPacks = percent == 100 ? 0 : Mathf.CeilToInt((100 - percent) / (float)Singleton<TrainingManager>.Instance.ConditionIncreasePerRestPack);
	}

	public void ChangeColorBar(int startPercent, int endPercent)
	{
		StartCoroutine(changeColorBar(startPercent, endPercent, 0.3f));
	}

	/// <summary>
	/// Animates the condition bar between two percents over the given duration, lerping fill, color
	/// and the shown number each frame. The loop ends before t reaches 1, so exact end values are
	/// written afterwards. The bar is greyed only when the end value is exactly 100; ChangeColorBar
	/// passes 0.3 seconds.
	/// </summary>
	private IEnumerator changeColorBar(int startPercent, int endPercent, float time = 1.5f)
	{
		var startColor = GetColorCondition(startPercent);
		var endColor = GetColorCondition(endPercent);

		float elapsedTime = 0f;
		while (elapsedTime < time)
		{
			this.conditionHilight.fillAmount = (Mathf.Lerp(startPercent, endPercent, (elapsedTime / time)) / 100);
			this.conditionProgress.fillAmount = (Mathf.Lerp(startPercent, endPercent, (elapsedTime / time)) / 100);
			this.conditionProgress.color = Color.Lerp(startColor , endColor, (elapsedTime / time));
			this.conditionPercent.text = string.Format("{0:D}%", ((int)System.Math.Round(Mathf.Lerp(startPercent, endPercent, (elapsedTime / time)))).ToString());

			elapsedTime += Time.deltaTime;
			yield return null;
		}

		this.conditionHilight.fillAmount = this.conditionProgress.fillAmount = endPercent / 100f;
		this.conditionProgress.color = endColor;
		this.conditionPercent.text = string.Format("{0:D}%", endPercent);
		conditionBar.color = endPercent == 100 ? disableColor : enableColor;
	}

	/// <summary>
	/// Maps percent to the five-step palette in 20-point bands; values below 0 or above 100 fall
	/// through to white.
	/// </summary>
	public Color GetColorCondition(int percent)
	{
		if (percent >= 0 && percent < 20)
			return conditionColor[4];

		if (percent >= 20 && percent < 40)
			return conditionColor[3];

		if (percent >= 40 && percent < 60)
			return conditionColor[2];

		if (percent >= 60 && percent < 80)
			return conditionColor[1];

		if (percent >= 80 && percent <= 100)
			return conditionColor[0];

		return Color.white;
	}

	/// <summary>
	/// Sets the bar instantly; unlike GetColorCondition, an out-of-range percent keeps the previous
	/// color. The bar is re-enabled first and then greyed at exactly 100.
	/// </summary>
	private void SetConditionStatus(int percent)
	{
		this.conditionHilight.fillAmount = percent / 100f;
		this.conditionProgress.fillAmount = percent / 100f;
		this.conditionPercent.text = percent.ToString() + "%";
		if (percent >= 0 && percent < 20)
			this.conditionProgress.color = conditionColor[4];

		else if (percent >= 20 && percent < 40)
			this.conditionProgress.color = conditionColor[3];

		else if (percent >= 40 && percent < 60)
			this.conditionProgress.color = conditionColor[2];

		else if (percent >= 60 && percent < 80)
			this.conditionProgress.color = conditionColor[1];

		else if (percent >= 80 && percent <= 100)
			this.conditionProgress.color = conditionColor[0];

		conditionBar.color = enableColor;
		if (percent == 100)
			SetFixedConditionBar();
	}

	/// <summary>
	/// Animates from the bar's current fill rather than from currentCondition, so repeated clicks
	/// continue from wherever the last animation stopped. The target is capped at 100; for example,
	/// 90 plus one pack of 20 previews 100.
	/// </summary>
	private void UpdateConditionPreview()
	{
		var condition = this.currentCondition + (selectedRestPack * Singleton<TrainingManager>.Instance.ConditionIncreasePerRestPack);
		if (condition > 100)
			condition = 100;

		// Truncating the fill back to an int drops any fractional percent left mid-animation.
		var fromCondition = (int)(conditionProgress.fillAmount * 100);
		ChangeColorBar(fromCondition, condition);
	}

	/// <summary>
	/// Computes the same capped target as UpdateConditionPreview but applies it without animation.
	/// </summary>
	private void ResetConditionPreview()
	{
		var condition = this.currentCondition + (selectedRestPack * Singleton<TrainingManager>.Instance.ConditionIncreasePerRestPack);
		if (condition > 100)
			condition = 100;

		SetConditionStatus(condition);
	}

	/// <summary>
	/// Seeds morale and its pack cap; for example, morale 2 with maxMorale 5 and a configured limit
	/// of 2 allows 2 packs.
	/// </summary>
	public void SetMoraleBar(int morale)
	{
		SetMoraleStatus(morale);
		moraleIncreaseButton.interactable = morale < maxMorale;
		moraleDecreaseButton.interactable = false;
		currentMorale = morale;

		selectedMoralePack = 0;
		maxRequiredMoralePacks = Mathf.Min(maxMorale - morale, Singleton<DataManager>.Instance.InAppItemSettings.MaxMoralePackRequired);
	}

	/// <summary>
	/// Picks the sprite and localized label for morale 1 to 5. Levels 1 to 4 re-enable the bar and
	/// level 5 greys it; any other value logs an error and leaves the display unchanged.
	/// </summary>
	private void SetMoraleStatus(int morale)
	{
		if (morale == 1) //low
		{
			this.moraleIcon.sprite = moraleSprite[0];
			moraleBar.color = enableColor;
			this.moraleStatus.text = Singleton<LocalizationManager>.Instance.GetText(moraleText[0]);
		}
		else if (morale == 2) //average
		{
			this.moraleIcon.sprite = moraleSprite[1];
			moraleBar.color = enableColor;
			this.moraleStatus.text = Singleton<LocalizationManager>.Instance.GetText(moraleText[1]);
		}
		else if (morale == 3) //good
		{
			this.moraleIcon.sprite = moraleSprite[2];
			moraleBar.color = enableColor;
			this.moraleStatus.text = Singleton<LocalizationManager>.Instance.GetText(moraleText[2]);
		}
		else if (morale == 4) //high
		{
			this.moraleIcon.sprite = moraleSprite[3];
			moraleBar.color = enableColor;
			this.moraleStatus.text = Singleton<LocalizationManager>.Instance.GetText(moraleText[3]);
		}
		else if (morale == 5) //ace
		{
			this.moraleIcon.sprite = moraleSprite[4];
			this.moraleStatus.text = Singleton<LocalizationManager>.Instance.GetText(moraleText[4]);
			SetFixedMoraleBar();
		}
		else
		{
			Debug.LogError("PlayerViewOverviewPopup: unsupported morale index number expected 1-5 but get: " + morale);
		}
	}

	/// <summary>
	/// Selecting the full cap previews maxMorale even when the configured limit stops short of it;
	/// for example, morale 1 with a cap of 2 previews 2 after one pack and 5 after two.
	/// </summary>
	private void UpdateMoralePreview()
	{
		var morale = selectedMoralePack == maxRequiredMoralePacks ? maxMorale : currentMorale + selectedMoralePack;
		SetMoraleStatus(morale);
	}

	/// <summary>
	/// Seeds injury days; the reducible cap equals all remaining days, and zero days greys the bar
	/// and disables plus.
	/// </summary>
	public void SetInjuryBar(int injury)
	{
		SetInjuryStatus(injury);
		injuryIncreaseButton.interactable = injury > 0;
		injuryDecreaseButton.interactable = false;
		currentInjuryDays = injury;
		injuryDaysToReduce = 0;
		maxReducibleInjuryDays = injury;

		if (injury == 0)
			SetFixedInjuryBar();
	}

	/// <summary>
	/// Zero or negative days show the fit text, while positive days fill the localized day-count
	/// format. The bar is always re-enabled, so previewing a full heal keeps it in the enabled
	/// color.
	/// </summary>
	private void SetInjuryStatus(int injury)
	{
		LocalizationManager localization = Singleton<LocalizationManager>.Instance;
		if (injury <= 0)
		{			
			this.injuryText.text = localization.GetText(LocalizationKeys.Player.fit);
			this.injuriesDescription.text = localization.GetText(LocalizationKeys.Menu.your_player_fit);
		}
		else
		{			
			this.injuryText.text = string.Format(Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Time.days_count), injury);
			this.injuriesDescription.text = localization.GetText(LocalizationKeys.Menu.you_improve_player_health);
		}
		InjuryBar.color = enableColor;
	}

	/// <summary>
	/// Previews the days left after the chosen reduction; for example, 12 days with 12 selected
	/// shows the fit text.
	/// </summary>
	private void UpdateInjuryPreview()
	{
		var injury = this.currentInjuryDays - this.injuryDaysToReduce;
		SetInjuryStatus(injury);
	}

	/// <summary>
	/// Greys the condition bar to show that no rest packs are needed.
	/// </summary>
	private void SetFixedConditionBar()
	{
		conditionBar.color = disableColor;
	}

	private void SetFixedMoraleBar()
	{
		moraleBar.color = disableColor;
	}

	private void SetFixedInjuryBar()
	{
		InjuryBar.color = disableColor;
	}
}
