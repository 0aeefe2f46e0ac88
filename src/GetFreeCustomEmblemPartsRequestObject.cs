/// <summary>
/// Builds a "GetFreeCustomEmblemParts" request with no values and stores its result callback for
/// the reply.
/// </summary>
public class GetFreeCustomEmblemPartsRequestObject : BaseRequestObject
{
    public GetFreeCustomEmblemPartsRequestObject(ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("GetFreeCustomEmblemParts");
        SetupCallback(callback);
    }
}
