/// <summary>
/// Outcome kinds; three win variants come before Draw and Lose, so WinNormal is the default.
/// </summary>
public enum MatchResult
{
    WinNormal,
    WinTie,
    WinBye,
    Draw,
    Lose
}
