/// <summary>
/// Builds a "GetCupActivityFeed" request with no values and stores its result callback.
/// </summary>
public class GetCupFeedActivityRequestObject : BaseRequestObject 
{
    public GetCupFeedActivityRequestObject(ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("GetCupActivityFeed");
        SetupCallback(callback);
    }
}
