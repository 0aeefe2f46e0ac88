/// <summary>
/// Builds a "GetFreeCustomJerseyParts" request with no values and stores its result callback for
/// the reply.
/// </summary>
public class GetFreeCustomJerseyPartsRequestObject : BaseRequestObject
{
    public GetFreeCustomJerseyPartsRequestObject(ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("GetFreeCustomJerseyParts");
        SetupCallback(callback);
    }
}
