/// <summary>
/// Local notification kinds, with None at 0. Members are numbered by position, so reordering them,
/// including NotSpecified in the middle, shifts later values.
/// </summary>
public enum LocalNotificationType
{
    None,
    TestMessage,
    LeagueNextMatch5Min,
    LeagueNextMatch15Min,
    LeagueNextMatch1Hour,
    BuildingUpgradeDone,
    LeagueEnded,
    PlayerContractExpire,
    NotSpecified,
    TutorialInactive10Min,
    TutorialInactive24Hour,
    RewardNotEnterGameForOneDay,
    RewardTrain4TimesButQuit,
    CupQuitWithoutPlayToday
}
