/*
 * Adds each team's club name, CA figure and star rating to the statistics content it inherits from
 * BaseMatchStatisticContent, putting the home and away values in matching fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatisticsReportContent : BaseMatchStatisticContent
{
    [SerializeField]
    private RectTransform awayTeamDetailGroup;
    [SerializeField]
    private RectTransform homeTeamDetailGroup;

    [SerializeField]
    private Text homeClubName;
    [SerializeField]
    private Text awayClubName;
    [SerializeField]
    private Text homeCA;
    [SerializeField]
    private Text awayCA;
    [SerializeField]
    private QualityStarGroup homeStar;
    [SerializeField]
    private QualityStarGroup awayStar;

    public void SetClubData(TeamData homeTeam, TeamData awayTeam)
    {
        homeClubName.text = homeTeam.Club.Name;
        awayClubName.text = awayTeam.Club.Name;
        // CAScore is divided by 100 as a float before FormatPercent1Point. Both teams get the same
        // scaling, so their figures can be compared.
        homeCA.text = (homeTeam.Squad.CAScore / 100f).FormatPercent1Point();
        awayCA.text = (awayTeam.Squad.CAScore / 100f).FormatPercent1Point();
        homeStar.SetQualityStar(homeTeam.Squad.CAStar);
        awayStar.SetQualityStar(awayTeam.Squad.CAStar);
    }
}
