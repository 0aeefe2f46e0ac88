/// <summary>
/// Serializable column keys that the sort buttons use.
/// </summary>
[System.Serializable]
public enum SortButtonType
{
    Position,
    Number,
    Name,
    Role,
    Speciality,
    Condition,
    Age,
    Stat,
    Morale,
    Quality,
    MatchPlayed,
    Runs,
    WicketKeeper,
    Batting,
    Fielding,
    Physic,
    Form,
    Transfer,
    Years,
    Wage,
    Value,
    TokenPrice,
    Nationality,
    Custom,
    PlayerFame,
    PlayerFameChanged
}

/// <summary>
/// None is zero, so a default SortType is None.
/// </summary>
public enum SortType
{
    None,
    Ascending,
    Descending
}
