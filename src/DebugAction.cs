/// <summary>
/// Internal debug reset action name, visible only within this assembly.
/// </summary>
internal static class DebugAction
{
    public const string RESET = "Debug_Reset";
}
