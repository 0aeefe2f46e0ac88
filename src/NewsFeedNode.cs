/*
 * Fills one news feed row with a club name, message, emblem and a reward line made of TextMeshPro
 * sprite tags, one " <sprite=N> amount" part for each positive reward. The first SetData reads a
 * CupFeedEntry and colors the viewer's own club; the second takes plain values and sets no emblem
 * or color.
 */
using TMPro;
using UnityEngine;

public class NewsFeedNode : MonoBehaviour
{
	[SerializeField]
	private SetEmblemTemplate emblem;

	[SerializeField]
	private TextMeshProUGUI nameText;

	[SerializeField]
	private TextMeshProUGUI messageText;

	[SerializeField]
	private TextMeshProUGUI rewardText;

	[SerializeField]
	private Color32 ownClubColor;

	public void SetData(CupFeedEntry data)
	{
		nameText.text = data.ClubName;
		// Only the own-club case sets faceColor; other names keep whatever color the row already
		// has.
		if (data.ClubID == Singleton<UserManager>.Instance.ClubData.ID)
		{
			nameText.faceColor = ownClubColor;
		}
		messageText.text = Singleton<LocalizationManager>.Instance.GetText("Won BIG REWARD");
		rewardText.text = string.Empty;
		emblem.SetEmblemPattern(data.ClubEmblem);
		// Zero or negative amounts are skipped, so tokens 5 and cash 0 give " <sprite=0> 5". The
		// sprite indices don't follow field order: cash uses 2 and health cards use 1.
		if (data.DailyCupReward.Tokens > 0)
		{
			rewardText.text += " <sprite=0> " + data.DailyCupReward.Tokens;
		}
		if (data.DailyCupReward.Cash > 0)
		{
			rewardText.text += " <sprite=2> " + data.DailyCupReward.Cash;
		}
		if (data.DailyCupReward.HealthCards > 0)
		{
			rewardText.text += " <sprite=1> " + data.DailyCupReward.HealthCards;
		}
		if (data.DailyCupReward.MoraleCards > 0)
		{
			rewardText.text += " <sprite=3> " + data.DailyCupReward.MoraleCards;
		}
		if (data.DailyCupReward.EnergyCards > 0)
		{
			rewardText.text += " <sprite=4> " + data.DailyCupReward.EnergyCards;
		}
	}

	public void SetData(string name, string message, int token, int cash, int healthPack, int moralePack, int restPack)
	{
		nameText.text = name;
		messageText.text = message;
		rewardText.text = string.Empty;
		if (token > 0)
		{
			rewardText.text += " <sprite=0> " + token;
		}
		if (cash > 0)
		{
			rewardText.text += " <sprite=2> " + cash;
		}
		if (healthPack > 0)
		{
			rewardText.text += " <sprite=1> " + healthPack;
		}
		if (moralePack > 0)
		{
			rewardText.text += " <sprite=3> " + moralePack;
		}
		if (restPack > 0)
		{
			rewardText.text += " <sprite=4> " + restPack;
		}
	}
}
