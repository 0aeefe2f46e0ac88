/// <summary>
/// Three bonus categories; Friendly is 2 here but 5 in CompetitiveType, so the two enums do not
/// convert by number.
/// </summary>
public enum FinanceTicketBonusType
{
    League,
    ChampionsLeague,
    Friendly
}
