/*
 * Fills one leaderboard row's texts, icons and highlight backgrounds, either from a club's cup
 * statistics through SetData or as an empty reward slot through SetBlankData. Both methods set the
 * visibility of every widget they touch, so a row that is filled again keeps no leftover state
 * from its previous call.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CupLeaderBoardNode : MonoBehaviour
{
	[Header("Ranking")]
	[SerializeField]
	private TextMeshProUGUI rankingText;

	[Header("Reward")]
	[SerializeField]
	private Image rewardIcon;

	[SerializeField]
	private TextMeshProUGUI rewardText;

	[Header("Team")]
	[SerializeField]
	private TextMeshProUGUI clubNameText;

	[SerializeField]
	private SetEmblemTemplate emblem;

	[SerializeField]
	private Image friendIcon;

	[Header("Statistics")]
	[SerializeField]
	private TextMeshProUGUI matchPlayedText;

	[SerializeField]
	private TextMeshProUGUI winText;

	[SerializeField]
	private TextMeshProUGUI loseText;

	[SerializeField]
	private TextMeshProUGUI nrrText;

	[SerializeField]
	private TextMeshProUGUI scoreText;

	[Header("BG")]
	[SerializeField]
	private Image bgImage;

	[SerializeField]
	private Image bgImageEnd;

	[SerializeField]
	private Color friendClubNameColor = new Color(0.22f, 0.537f, 0.95f);

	[SerializeField]
	private Color normalClubNameColor = new Color(0.3f, 0.3f, 0.3f);

	private string dashStr = "-";

	private string tripleDashStr = "---";

	private void Start()
	{
	}

	public void SetData(int ranking, int? reward, ClubEmblemData clubEmblem, string clubName, bool isFriend, int matchPlayed, int win, int lose, int run, int score, bool isSelf = false)
	{
		rankingText.text = ranking.ToString();
		// The reward icon and text follow whether a reward exists; a null reward hides the icon
		// and leaves the text empty.
		rewardIcon.gameObject.SetActive(reward.HasValue);
		rewardText.text = ((!reward.HasValue) ? string.Empty : reward.Value.ToString());
		emblem.gameObject.SetActive(value: true);
		emblem.SetEmblemPattern(clubEmblem);
		clubNameText.text = clubName;
		clubNameText.color = ((!isFriend) ? normalClubNameColor : friendClubNameColor);
		friendIcon.gameObject.SetActive(isFriend);
		matchPlayedText.text = matchPlayed.ToString();
		winText.text = win.ToString();
		loseText.text = lose.ToString();
		nrrText.text = FormatRunNumberDisplay(run);
		scoreText.text = score.ToString();
		// Both background images mark the viewer's own club and are switched off for every other
		// row.
		bgImage.gameObject.SetActive(isSelf);
		bgImageEnd.gameObject.SetActive(isSelf);
	}

	public void SetBlankData(int ranking, int reward)
	{
		rankingText.text = ranking.ToString();
		// A blank row always shows its reward, since it stands for a rewarded slot with no club in
		// it.
		rewardIcon.gameObject.SetActive(value: true);
		rewardText.text = reward.ToString();
		emblem.gameObject.SetActive(value: false);
		clubNameText.text = tripleDashStr;
		clubNameText.color = normalClubNameColor;
		friendIcon.gameObject.SetActive(value: false);
		matchPlayedText.text = dashStr;
		winText.text = dashStr;
		loseText.text = dashStr;
		nrrText.text = dashStr;
		scoreText.text = dashStr;
		bgImage.gameObject.SetActive(value: false);
		bgImageEnd.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Shortens large run totals: below 10000 the raw number, below ten million thousands with up
	/// to two decimals, otherwise millions. For example 12500 gives 12.5 and shows "12.5K", 2500000
	/// shows "2500K" and 15000000 shows "15M"; negative values always take the first branch and
	/// print unchanged.
	/// </summary>
	private string FormatRunNumberDisplay(int run)
	{
		if (run < 10000)
		{
			return run.ToString();
		}
		if (run < 10000000)
		{
			return $"{run / 1000f:0.##}K";
		}
		return $"{run / 1000000f:0.##}M";
	}
}
