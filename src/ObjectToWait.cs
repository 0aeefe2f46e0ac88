/// <summary>
/// What to wait for; None is zero and so the default.
/// </summary>
public enum ObjectToWait
{
    None,
    TransferScoutContent,
    NextMatchPreview
}
