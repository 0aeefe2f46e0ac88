/// <summary>
/// Shop-related keys: ROLES codes mirror CricketRoleNew's texts; SPEC members line up in order with
/// SpecialityKey's keys after NONE. ShopItemClass lists the item tiers. SpecialityKey is a struct
/// used as a holder for const strings.
/// </summary>
public enum ROLES
{
    NONE,
    BT,
    BL,
    AR
}

public enum SPEC
{
    NONE,
    CATCHER,
    FAST_BOWLER,
    POWER_BATSMAN,
    PRECISION_BATSMAN,
    SPIN_BOWLER,
    WICKETKEEPER
}

public enum ShopItemClass
{
    REGULAR,
    PREMIUM,
    CLUBFAME,
    CLUBFAME_EVENT,
    /// <summary>
    /// NONE is 4, not 0, so a default ShopItemClass is REGULAR.
    /// </summary>
    NONE,
    FREE,
    OFFICIAL
}

/// <summary>
/// One key per non-NONE SPEC member, in the same order.
/// </summary>
public struct SpecialityKey
{
    public const string catcher = "catcher";
    public const string fastBowler = "fast_bowler";
    public const string powerBatsman = "power_batsman";
    public const string pecisionBatsman = "precision_batsman";
    public const string spinBowler = "spin_bowler";
    public const string wicketKeeper = "wicket_keeper_s";
}
