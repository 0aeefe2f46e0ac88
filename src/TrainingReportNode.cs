/*
 * A read-only training-report row that shows a player's role, performance gain, position, number,
 * short name and condition bar. Clicking it opens the player popup and passes the close back to
 * the supplied caller.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TrainingReportNode : MonoBehaviour
{
	[SerializeField]
	private Text posText;

	[SerializeField]
	private Text numberText;

	[SerializeField]
	private Text nameText;

	[SerializeField]
	private Image conditionBar;

	[SerializeField]
	private Text conditionText;

	/// <summary>
	/// Band colours, with index 0 for the highest condition through 4 for the lowest. The list
	/// needs at least five entries.
	/// </summary>
	[SerializeField]
	private List<Color> conditionColor;

	[SerializeField]
	private UINodeRole uiNodeRole;

	[SerializeField]
	private UINodePerformance uiNodePerformance;

	public PlayerData Player;

	public TrainingManager.PlayerResult playerGain;

	/// <summary>
	/// Notified when the popup closes. When it is null, the notification is skipped.
	/// </summary>
	private IPlayerOverviewCaller caller;

	public void SetPlayerData(PlayerData playerData, TrainingManager.PlayerResult playerGain, IPlayerOverviewCaller caller)
	{
		this.caller = caller;
		Player = playerData;
		this.playerGain = playerGain;
		uiNodeRole.Set(playerData);
		uiNodePerformance.Set(playerData, playerGain);
		SetData(playerData.GetBattingOrderOrRule(), playerData.ShirtNumber, playerData.FirstName, playerData.LastName, playerData.ConditionInt);
		SetupOnSelectPlayer();
	}

	public void SetData(string pos, int number, string firstName, string lastName, int conditionPercent)
	{
		posText.text = pos;
		numberText.text = number.ToString();
		// Needs a non-empty first name. For example, "Jan" and "Smit" give "J. Smit".
		nameText.text = firstName[0] + ". " + lastName;
		SetConditionBar(conditionPercent);
	}

	private void SetConditionBar(int percentCondition)
	{
		float fillAmount = (float)percentCondition / 100f;
		conditionBar.fillAmount = fillAmount;
		conditionBar.color = GetConditionBarColor(percentCondition);
		conditionText.text = $"{percentCondition}%";
	}

	/// <summary>
	/// Uses the same bands as the physio row but with integers. Exactly 80 reaches the final return
	/// and gets index 0.
	/// </summary>
	private Color GetConditionBarColor(int percentCondition)
	{
		if (percentCondition >= 0 && percentCondition < 20)
		{
			return conditionColor[4];
		}
		if (percentCondition >= 20 && percentCondition < 40)
		{
			return conditionColor[3];
		}
		if (percentCondition >= 40 && percentCondition < 60)
		{
			return conditionColor[2];
		}
		if (percentCondition >= 60 && percentCondition < 80)
		{
			return conditionColor[1];
		}
		if (percentCondition > 80 && percentCondition <= 100)
		{
			return conditionColor[0];
		}
		return conditionColor[0];
	}

	/// <summary>
	/// Clearing the listeners first keeps rebinding from stacking handlers. The close callback
	/// captures this row and reports whichever player it holds at that time.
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
				if (caller != null)
				{
					caller.OnPlayerOverviewClosed(Player);
				}
			});
		});
	}
}
