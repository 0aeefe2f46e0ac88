/// <summary>
/// Builds a "Debug_Reset" request with no values and stores its result callback.
/// </summary>
internal class DebugResetDataRequestObj : BaseRequestObject
{
    public DebugResetDataRequestObj(ResultCallback callback)
    {
        this.CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("Debug_Reset");
        this.SetupCallback(callback);
    }
}
