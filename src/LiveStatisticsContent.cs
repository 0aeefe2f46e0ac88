/*
 * Fills the live statistics panel: localized row titles on Start, each team's emblem, name,
 * percentage and star rating, an overs label, and a compare button on the away emblem.
 * SetMatchTime extends the base class's timeline handling by writing the overs text and swapping
 * the statistics for the unavailable notice during inning 1.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LiveStatisticsContent : BaseMatchStatisticContent {

	/// <summary>
	/// Exactly one of these two is visible, switched by SetEnableUnavailable.
	/// </summary>
	[SerializeField] private RectTransform statContent;
	[SerializeField] private RectTransform unavailableContent;

	[SerializeField] private Text overStatus;

	[SerializeField] private RectTransform awayTeamDetailGroup;
	[SerializeField] private RectTransform homeTeamDetailGroup;

	[SerializeField] private SetEmblemTemplate awayTeamEmblem;
	[SerializeField] private SetEmblemTemplate homeTeamEmblem;

	[SerializeField] private Button awayTeamEmblemButton;
	
	[SerializeField] private Text unavailableContentText ;
	
	[SerializeField] private Text runsTitle ;
	[SerializeField] private Text boundary4Title;
	[SerializeField] private Text boundary6Title;
	[SerializeField] private Text avgBatStrikeRateStatTitle;
	[SerializeField] private Text avgEconomyRateTitle;
	[SerializeField] private Text wicketsTakenStatTitle;
	[SerializeField] private Text extrasStatTitle;
	[SerializeField] private Text ThirtiesStatTitle;
	[SerializeField] private Text centuriesStatTitle;
	[SerializeField] private Text runRateStatTitle;
	
	private void Start()
	{
		var localeManager = LocalizationManager.Instance;

		unavailableContentText.text = localeManager.GetText(LocalizationKeys.Match.statistics_unavailable);

		runsTitle.text = localeManager.GetText(LocalizationKeys.Match.runs);
		boundary4Title.text = localeManager.GetText(LocalizationKeys.Match.boundary4);
		boundary6Title.text = localeManager.GetText(LocalizationKeys.Match.boundary6);
		avgBatStrikeRateStatTitle.text = localeManager.GetText(LocalizationKeys.Match.avg_strike_rate);
		avgEconomyRateTitle.text = localeManager.GetText(LocalizationKeys.Match.avg_econ_rate);
		wicketsTakenStatTitle.text = localeManager.GetText(LocalizationKeys.Match.wickets_taken);
		extrasStatTitle.text = localeManager.GetText(LocalizationKeys.Match.extras);
		ThirtiesStatTitle.text = localeManager.GetText(LocalizationKeys.Match.thirties);
		centuriesStatTitle.text = localeManager.GetText(LocalizationKeys.Match.centuries);
		runRateStatTitle.text = localeManager.GetText(LocalizationKeys.Match.run_rate);
	}
	
	/// <summary>
	/// percent arrives on a 0 to 100 scale and is divided by 100 before formatting, e.g. 62.5
	/// becomes 0.625.
	/// </summary>
	public void SetAwayTeamDetail(ClubEmblemData emblem, string clubName, float percent, int star)
	{
		awayTeamEmblem.SetEmblemPattern(emblem);
		SetTeamData(awayTeamDetailGroup, clubName, percent / 100f, star);
	}

	public void SetHomeTeamDetail(ClubEmblemData emblem, string clubName, float percent, int star)
	{
		homeTeamEmblem.SetEmblemPattern(emblem);
		SetTeamData(homeTeamDetailGroup, clubName, percent / 100f, star);
	}

	/// <summary>
	/// Earlier listeners are removed first, so only the latest pair of IDs is compared.
	/// </summary>
	public void SetClubCompareButton(Guid homeClubID, Guid awayClubID)
	{
		awayTeamEmblemButton.onClick.RemoveAllListeners();
		awayTeamEmblemButton.onClick.AddListener (
			() => ClubCompareData.CompareClubs(homeClubID, awayClubID)
		);
	}

	/// <summary>
	/// Statistics count as unavailable only when Inning is 1; any other inning shows them.
	/// </summary>
	public override void SetMatchTime(MatchTimeLine timeline) {
		base.SetMatchTime(timeline);
		SetOverStatusText(timeline.Over, timeline.Ball);
		SetEnableUnavailable(timeline.Inning == 1);
	}
	private void SetOverStatusText(int over, int ball) {
		string localizeText = LocalizationManager.Instance.GetText(LocalizationKeys.Match.overs);

		// The localized format is upper-cased before "over.ball" is inserted, e.g. Over 7, Ball 2
		// fills in "7.2".
		overStatus.text = string.Format(localizeText.ToUpper(), over + "." + ball);
	}

	/// <summary>
	/// Hides the plain Text name child and writes the name to the TextMeshPro child instead; the
	/// group needs children named ClubName, ClubNameText, Percent and Quality.
	/// </summary>
	private void SetTeamData(RectTransform teamDetailGroup, string clubName, float percent, int star)
	{
		teamDetailGroup.Find("ClubName").GetComponent<Text>().gameObject.SetActive(false);
		teamDetailGroup.Find("ClubNameText").GetComponent<TMPro.TextMeshProUGUI>().text = clubName;
		teamDetailGroup.Find("Percent").GetComponent<Text>().text = percent.FormatRoundedPercent();
		teamDetailGroup.Find("Quality").GetComponent<QualityStarGroup>().SetQualityStar(star);
	}

	public void SetEnableUnavailable(bool isUnavailable)
	{
		statContent.gameObject.SetActive(!isUnavailable);
		unavailableContent.gameObject.SetActive(isUnavailable);
	}
}
