/*
 * Fills an end-of-match rewards panel whose Text fields are wired in the Unity inspector. Start
 * writes the localized titles once, and SetData writes the reward values and a won/lost label. The
 * two touch separate fields, so SetData works whether it runs before or after Start.
 */
using UnityEngine.UI;

using UnityEngine;

public class MatchEndedRewardsContent : MonoBehaviour
{
    /// <summary>
    /// Every serialized Text must be assigned in the inspector, or writing its text in Start or
    /// SetData throws.
    /// </summary>
    [SerializeField]
    private Text ticketIncomeValue;

    [SerializeField]
    private Text competitionIncomeValue;

    [SerializeField]
    private Text winBonusPlayerValue;
    
    [SerializeField]
    private Text healthPacksRewardValue;

    [SerializeField]
    private Text restPacksRewardValue;

    [SerializeField]
    private Text teamWonLoseMatchText;

    [SerializeField]
    private Text teamWonLoseMatchMoraleValue;

    [SerializeField]
    private Text teamWonLoseMatchTokenValue;

    [SerializeField]
    private Text managerWatchMatchValue;

    [SerializeField]
    private Text tokenRewardValue;

    [SerializeField]
    private Text homeRewardValue;
    
    [SerializeField]
    private Text competitionIncomeTitle;
    
    [SerializeField]
    private Text healthPacksRewardTitle;
    
    [SerializeField]
    private Text restPacksRewardTitle;
    
    [SerializeField]
    private Text wonLostTheMatchTitle;

    [SerializeField]
    private Text tokenRewardTitle;
    
    [SerializeField]
    private Text homeRewardTitle;

    /// <summary>
    /// Titles are read from the localization manager only here, so they are not refreshed after the
    /// component starts.
    /// </summary>
    private void Start()
    {
        var localizationManager = Singleton<LocalizationManager>.Instance;
        
        competitionIncomeTitle.text = localizationManager.GetText( LocalizationKeys.Match.comp_income );
        healthPacksRewardTitle.text = localizationManager.GetText( LocalizationKeys.Match.health_packs_reward );
        restPacksRewardTitle.text = localizationManager.GetText( LocalizationKeys.Match.rest_packs_reward );
        wonLostTheMatchTitle.text = localizationManager.GetText( LocalizationKeys.Match.team_won_reward );
        tokenRewardTitle.text = localizationManager.GetText( LocalizationKeys.Match.token_reward );
        homeRewardTitle.text = localizationManager.GetText( LocalizationKeys.Match.home_reward );
    }

    /// <summary>
    /// The three decimal money amounts go through FormatNumberToMillions(false), while the integer
    /// counts are shown exactly as passed.
    /// </summary>
    public void SetData( decimal ticketIncome, decimal competitionIncome, decimal winBonusPlayer, 
        int healthPacksReward, int restPacksReward, int wonLoseMatchMorale, int wonLoseMatchToken,
        int managerWatchMatch, int tokenReward, int homeReward, MatchResult result )
    {
        ticketIncomeValue.text = ticketIncome.FormatNumberToMillions( false );
        competitionIncomeValue.text = competitionIncome.FormatNumberToMillions( false );
        winBonusPlayerValue.text = winBonusPlayer.FormatNumberToMillions( false );
        healthPacksRewardValue.text = healthPacksReward.ToString();
        restPacksRewardValue.text = restPacksReward.ToString();
        teamWonLoseMatchMoraleValue.text = wonLoseMatchMorale.ToString();
        teamWonLoseMatchTokenValue.text = wonLoseMatchToken.ToString();
        managerWatchMatchValue.text = managerWatchMatch.ToString();
        tokenRewardValue.text = tokenReward.ToString();
        homeRewardValue.text = homeReward.ToString();

        // There is no default case. Draw, and any result not listed, leaves teamWonLoseMatchText
        // unchanged, so it keeps its inspector text or the label from an earlier call.
        switch( result )
        {
            case MatchResult.Draw :
                break;

            case MatchResult.Lose :
                // Unlike the titles set in Start, these labels are fixed English strings and do
                // not go through the localization manager.
                teamWonLoseMatchText.text = "Team lose the match:";
                break;

            case MatchResult.WinNormal :
            case MatchResult.WinTie :
            case MatchResult.WinBye :
                teamWonLoseMatchText.text = "Team won the match:";
                break;
        }
    }
}
