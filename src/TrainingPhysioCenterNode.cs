/*
 * One physio-table row that shows a player's details and condition and lets the user pick 0–99
 * rest packs with plus and minus. Each change redraws a projected condition and reports the row to
 * TrainingPhysioCenterContent.Instance. Clicking the row opens the player popup, whose close
 * callback refreshes the content.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TrainingPhysioCenterNode : MonoBehaviour
{
	[SerializeField]
	private TMPro.TextMeshProUGUI positionText;

	[SerializeField]
	private TMPro.TextMeshProUGUI numberText;

	[SerializeField]
	private TMPro.TextMeshProUGUI nameText;

	[SerializeField]
	private QualityStarGroup qualityLevel;

	[SerializeField]
	private Image conditionBar;

	[SerializeField]
	private TMPro.TextMeshProUGUI conditionText;

	/// <summary>
	/// Band colours, with index 0 for the highest condition through 4 for the lowest. The list
	/// needs at least five entries.
	/// </summary>
	[SerializeField]
	private List<Color> conditionColor;

	[SerializeField]
	private Button minusButton;

	[SerializeField]
	private Button plusButton;

	[SerializeField]
	private Image injuryIcon;

	[SerializeField]
	private TMPro.TextMeshProUGUI restAmountText;

	[SerializeField]
	private Material darkerMaterial;

	[SerializeField]
	private RectTransform restAmountGroup;

	[SerializeField]
	private RectTransform restTextGroup;

	[Header("RoleAndSpec")]
	[SerializeField]
	private UINodeRole uiRole;

	[SerializeField]
	private UINodeSpec uiSpec;

	public PlayerData Player;

	/// <summary>
	/// Packs pending for this player. The content sums them, reads them when applying, and clears
	/// them through ResetRestPackUsage.
	/// </summary>
	public int RestPackUsage;

	/// <summary>
	/// Plus caps the count at 99 and minus floors it at 0, each disabling itself at its limit.
	/// SetRestValue then recomputes both buttons from the projection, so plus also turns off once
	/// the projected condition reaches 100.
	/// </summary>
	private void Start()
	{
		plusButton.onClick.AddListener(delegate
		{
			RestPackUsage++;
			if (RestPackUsage >= 99)
			{
				RestPackUsage = 99;
				plusButton.interactable = false;
			}
			minusButton.interactable = true;
			SetRestValue(RestPackUsage);
			TrainingPhysioCenterContent.Instance.OnRestPackUsageUpdate(this);
		});
		minusButton.onClick.AddListener(delegate
		{
			RestPackUsage--;
			if (RestPackUsage <= 0)
			{
				RestPackUsage = 0;
				minusButton.interactable = false;
			}
			plusButton.interactable = true;
			SetRestValue(RestPackUsage);
			TrainingPhysioCenterContent.Instance.OnRestPackUsageUpdate(this);
		});
	}

	/// <summary>
	/// The order matters. SetData and InitPlayerNodeState both set the button states, so
	/// SetRestValue runs after them to make the bar and buttons reflect RestPackUsage.
	/// </summary>
	public void SetPlayerData(PlayerData playerData)
	{
		Player = playerData;
		SetData(Player.GetBattingOrderOrRule(), playerData.ShirtNumber, playerData.FirstName, playerData.LastName, playerData.CA, playerData.ConditionInt);
		InitPlayerNodeState(Player.IsPlayerInjured);
		SetRestValue(RestPackUsage);
		uiRole.Set(playerData);
		uiSpec.Set(playerData);
		SetupOnSelectPlayer();
	}

	public void SetData(string position, int number, string firstName, string lastName, float CA, int percentCondition)
	{
		positionText.text = position;
		numberText.text = number.ToString();
		nameText.text = PlayerUtils.FormatName(firstName, lastName, 12);
		qualityLevel.SetQuality(CA);
		SetConditionBar(percentCondition);
		plusButton.interactable = percentCondition < 100;
		minusButton.interactable = false;
	}

	private void SetConditionBar(float percentCondition)
	{
		float fillAmount = percentCondition / 100f;
		conditionBar.fillAmount = fillAmount;
		conditionBar.color = GetConditionBarColor(percentCondition);
		conditionText.text = $"{percentCondition}%";
	}

	/// <summary>
	/// The bands are below 20 → 4, below 40 → 3, below 60 → 2, below 80 → 1, and above 80 → 0.
	/// Exactly 80 and out-of-range values reach the final return, which also gives 0.
	/// </summary>
	private Color GetConditionBarColor(float percentCondition)
	{
		if (percentCondition >= 0f && percentCondition < 20f)
		{
			return conditionColor[4];
		}
		if (percentCondition >= 20f && percentCondition < 40f)
		{
			return conditionColor[3];
		}
		if (percentCondition >= 40f && percentCondition < 60f)
		{
			return conditionColor[2];
		}
		if (percentCondition >= 60f && percentCondition < 80f)
		{
			return conditionColor[1];
		}
		if (percentCondition > 80f && percentCondition <= 100f)
		{
			return conditionColor[0];
		}
		return conditionColor[0];
	}

	/// <summary>
	/// Shows the projected condition without changing RestPackUsage. For example, condition 70 with
	/// 5 packs at 10 each gives 120, which is clamped to 100, so plus is disabled. Minus is enabled
	/// only while packs are pending.
	/// </summary>
	public void SetRestValue(int restAmount)
	{
		int projectedCondition = Player.ConditionInt + Singleton<TrainingManager>.Instance.ConditionIncreasePerRestPack * restAmount;
		projectedCondition = Mathf.Clamp(projectedCondition, 0, 100);
		SetConditionBar(projectedCondition);
		restAmountText.text = restAmount.ToString();
		restAmountText.enabled = restAmount > 0;
		restTextGroup.gameObject.SetActive(restAmount > 0);
		plusButton.interactable = projectedCondition < 100;
		minusButton.interactable = restAmount > 0;
	}

	/// <summary>
	/// Injured rows get darkerMaterial and the injury icon, and both pack buttons are hidden.
	/// </summary>
	public void InitPlayerNodeState(bool injured)
	{
		GetComponent<Image>().material = ((!injured) ? null : darkerMaterial);
		injuryIcon.enabled = injured;
		plusButton.gameObject.SetActive(!injured);
		plusButton.interactable = true;
		minusButton.gameObject.SetActive(!injured);
		minusButton.interactable = false;
		restAmountGroup.GetComponent<Image>().enabled = !injured;
	}

	/// <summary>
	/// Clearing the listeners first keeps repeated SetPlayerData calls from stacking click
	/// handlers. Opening the popup also discards every pending selection in the table.
	/// </summary>
	private void SetupOnSelectPlayer()
	{
		Button button = GetComponent<Button>();
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(delegate
		{
			PlayerViewPopup playerViewPopup = UIManager.inst.SpawnPopup("PlayerViewPopup").GetComponent<PlayerViewPopup>();
			playerViewPopup.LoadPlayerData(Player, Singleton<UserManager>.Instance.ClubData.ID, false, false, false, true, null);
			playerViewPopup.SetOnClosedCallback(delegate
			{
				TrainingPhysioCenterContent.Instance.OnPlayerOverviewClosed(Player);
			});
			TrainingPhysioCenterContent.Instance.ClearSelectedRestPacksAndHideHireContent();
		});
	}

	public void ResetRestPackUsage()
	{
		RestPackUsage = 0;
	}
}
