/// <summary>
/// Builds a "GetPremuimEmblem" request with no values and stores its result callback.
/// </summary>
public class GetPremiumEmblemsRequestObject : BaseRequestObject
{
    public GetPremiumEmblemsRequestObject(ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("GetPremuimEmblem");
        SetupCallback(callback);
    }
}
