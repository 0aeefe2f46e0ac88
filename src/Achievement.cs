using System;

/// <summary>
/// Members have implicit numbers by position, with None at 0. Inserting a member in the middle
/// shifts every later value.
/// </summary>
[Serializable]
public enum AchievementType
{
    None,
    Winner,
    Trainer,
    Scout,
    Champion,
    Entertainer,
    Showstopper,
    Architect,
    FullHouse,

    Prepared,
    TopForm,
    Domination,
    Defender,
    Unstoppable,
    StreakBuster,
    Responsible,
    Tycoon,

    Undefeated,
    Aggressive,
    FlyAway,
    Destroyer,
    ArmyOfTwo,

    Agency,
    Hero,
    Competitive,
    WorldFamous,
    Monumental
}

public enum AchievementStatus
{
    /// Player needs to complete the requirement to get this achievement
    Locked,
    /// Player is receiving the achievement but has not got the notification
    Unlocked,
    /// Player has got the notification of this achievement
    Notified
}
