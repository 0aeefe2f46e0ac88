/// <summary>
/// Builds a "GetCustomEmblemParts" request with no values and stores its result callback.
/// </summary>
public class GetCustomEmblemPartsRequestObject : BaseRequestObject
{
    public GetCustomEmblemPartsRequestObject(ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("GetCustomEmblemParts");
        SetupCallback(callback);
    }
}
