/*
 * Popup names as string constants in which each value equals its own constant name exactly. CA1507
 * would suggest nameof for that reason, and the suppression keeps the literals. Because the values
 * are fixed text, renaming a constant leaves its value unchanged. Any new entry should follow the
 * same rule: value and name identical.
 */
using System.Diagnostics.CodeAnalysis;

[SuppressMessage("Microsoft.Maintainability", "CA1507:Use nameof to express symbol names", Justification = "<Pending>")]
public static class PopupList
{
    public const string TimePickerPopup = "TimePickerPopup";
    public const string MatchPreviewPopup = "MatchPreviewPopup";
    public const string DebugPopup = "DebugPopup";
    /// <summary>
    /// LoaderPopup and LoadingPopup below are two different values, not aliases.
    /// </summary>
    public const string LoaderPopup = "LoaderPopup";
    public const string TokenPackPopup = "TokenPackPopup";
    public const string ItemPackPopup = "ItemPackPopup";
    public const string ChatPopup = "ChatPopup";
    public const string LoadingPopup = "LoadingPopup";
    public const string NetworkErrorPopup = "NetworkErrorPopup";
    public const string PlayerViewPopup = "PlayerViewPopup";
    /// <summary>
    /// MatchReportNewPopup further down is a separate entry, so both report popups exist side by
    /// side.
    /// </summary>
    public const string MatchReportPopup = "MatchReportPopup";
    public const string SendThanksPopup = "SendThanksPopup";
    public const string FormationPopup = "FormationPopup";
    public const string MatchEndedPopup = "MatchEndedPopup";
    public const string TiredPlayerPopup = "TiredPlayerPopup";
    public const string TrainingReportPopup = "TrainingReportPopup";
    public const string PlayerUpgradePopup = "PlayerUpgradePopup";
    public const string NotEnoughTokenPopup = "NotEnoughTokenPopup";
    public const string PlayerSignedPopup = "PlayerSignedPopup";
    public const string LeagueRulePopup = "LeagueRulePopup";
    public const string PrivacyPolicyPopup = "PrivacyPolicyPopup";
    public const string TermOfServicePopup = "TermOfServicePopup";
    public const string FinishedTutorialPopup = "FinishedTutorialPopup";
    public const string DailyRewardPopup = "DailyRewardPopup";
    public const string TrainingRewardPopup = "TrainingRewardPopup";
    /// <summary>
    /// Jersey and emblem popups come in pairs for buying, getting, editing and selecting; changing
    /// one side usually means checking its partner.
    /// </summary>
    public const string BuyJerseyPopup = "BuyJerseyPopup";
    public const string BuyEmblemPopup = "BuyEmblemPopup";
    public const string JerseyGetPopup = "JerseyGetPopup";
    public const string EmblemGetPopup = "EmblemGetPopup";
    public const string JerseyEditorPopup = "JerseyEditorPopup";
    public const string EmblemEditorPopup = "EmblemEditorPopup";
    public const string SelectJerseyPopup = "SelectJerseyPopup";
    public const string SelectEmblemPopup = "SelectEmblemPopup";
    public const string SellPopup = "SellPopup";
    public const string RemovePopup = "RemovePopup";
    public const string TournamentRewardPopup = "TournamentRewardPopup";
    /// <summary>
    /// The achievement setting and unlock popups are separate names.
    /// </summary>
    public const string AchievementSettingPopup = "AchievementSettingPopup";
    public const string AchievementUnlockPopup = "AchievementUnlockPopup";
    public const string ClubComparePopup = "ClubComparePopup";
    public const string StadiumNameEditPopup = "StadiumNameEditPopup";
    public const string UpgradeBuildingPopup = "UpgradeBuildingPopup";
    public const string ClubTierPopup = "ClubTierPopup";
    public const string InfoPopup = "InfoPopup";
    public const string LeaderBoardPopup = "LeaderBoardPopup";
    public const string ConfirmPopup = "ConfirmPopup";
    public const string MessagePopup = "MessagePopup";
    public const string CompensatePopup = "CompensatePopup";
    /// <summary>
    /// The cup group spans leaderboard, result, confirmation, daily reward, injured and tired
    /// players, matching animation, and a league match arriving during a cup. CupWinLosePopup at
    /// the end of the list also belongs to the cup group.
    /// </summary>
    public const string CupLeaderBoardPopup = "CupLeaderBoardPopup";
    public const string CupResultPopup = "CupResultPopup";
    public const string CupConfirmPopup = "CupConfirmPopup";
    public const string CupDailyRewardPopup = "CupDailyRewardPopup";
    public const string CupInjuredPlayerPopup = "CupInjuredPlayerPopup";
    public const string CupTiredPlayerPopup = "CupTiredPlayerPopup";
    public const string CupMatchingAnimationPopup = "CupMatchingAnimationPopup";
    public const string LeagueMatchDuringCupPopup = "LeagueMatchDuringCupPopup";
    public const string OnboardingSkipTutorialPopup = "OnboardingSkipTutorialPopup";
    public const string MatchReportNewPopup = "MatchReportNewPopup";
    /// <summary>
    /// The Facebook connect request and its completion are two popups.
    /// </summary>
    public const string ConnectToFacebookPopup = "ConnectToFacebookPopup";
    public const string ConnectFacebookCompletePopup = "ConnectFacebookCompletePopup";
    /// <summary>
    /// Rate-us has three stages, each with its own popup: the prompt, the improvement form and the
    /// result.
    /// </summary>
    public const string RateUsPopup = "RateUsPopup";
    public const string RateUsImprovementPopup = "RateUsImprovementPopup";
    public const string RateUsResultPopup = "RateUsResultPopup";
    public const string InventoryClaimGiftPopup = "InventoryClaimGiftPopup";
    public const string CupWinLosePopup = "CupWinLosePopup";
}
