/// <summary>
/// Sub-squad kinds as an enum, parallel to CricketSubSquad's strings.
/// </summary>
public enum SubSqaudTypes
{
    BATMEN_LIST,
    BOWLER_LIST,
    WICKET_KEEPER
}
