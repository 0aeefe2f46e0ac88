/// <summary>
/// Builds a "GetPromoterData" request with no values and stores its result callback.
/// </summary>
public class GetPromoterDataRequestObject : BaseRequestObject
{
    public GetPromoterDataRequestObject(ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("GetPromoterData");
        SetupCallback(callback);
    }
}
