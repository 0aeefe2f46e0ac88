/// <summary>
/// Builds a "GetPremuimJersey" request with no values and stores its result callback.
/// </summary>
public class GetPremiumJerseysRequestObject : BaseRequestObject
{
    public GetPremiumJerseysRequestObject(ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("GetPremuimJersey");
        SetupCallback(callback);
    }
}
