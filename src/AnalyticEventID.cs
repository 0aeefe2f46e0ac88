/// <summary>
/// Analytic event kinds numbered implicitly from 0 in declaration order, so inserting a member
/// anywhere but the end shifts every later value. StartTutorial and TutorialStart are distinct
/// members.
/// </summary>
public enum AnalyticEventID
{
    LogIn,
    LogInCount,
    ScreenVisit,
    FirstRegistration,
    FinishRegistration,
    FirstLaunchGame,

    StartAssetBundleFirstTime,
    FinishAssetBundleFirstTime,

    StartTraining,
    QuickTrain,
    TrainRole,
    TrainSpeciality,
    HealPlayer,
    RestPlayer,
    BoostMorale,

    ItemsPurchased,
    TokensPurchased,

    ChangeMatchTime,
    ChangeClubInfo,

    FullyRestSquad,
    SpeedUpRest,

    SignPlayer,
    RushFacilityUpgrade,

    BuyPresetEmblem,
    BuyPresetJersey,

    BuyCustomEmblem,
    BuyCustomJersey,

    SendPlayerToAgency,

    TutorialCheckpointReached,
    StartTutorial,

    TutorialStart,
    TutorialPause,
    TutorialFocus,
    TutorialQuit,

    PlayCup,

    ClaimDailyRewards,

    WatchVideoAds,

    CheckLocalNotification
}
