/// <summary>
/// Builds a "GetCustomJerseyParts" request with no values and stores its result callback.
/// </summary>
public class GetCustomJerseyPartsRequestObject : BaseRequestObject
{
    public GetCustomJerseyPartsRequestObject(ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("GetCustomJerseyParts");
        SetupCallback(callback);
    }
}
