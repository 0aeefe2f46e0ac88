/// <summary>
/// Callback for an object that must react when a player overview closes; it receives that player's
/// data.
/// </summary>
public interface IPlayerOverviewCaller
{
    void OnPlayerOverviewClosed(PlayerData playerData);
}
