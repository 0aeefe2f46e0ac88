/*
 * Builds a GetTutorialMatchResult request that carries no values, only the operation name and the
 * result callback.
 */
using NetworkCommunicationData;

public class GetTutorialMatchRecordRequestObject : BaseRequestObject
{
    public GetTutorialMatchRecordRequestObject(ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("GetTutorialMatchResult");
        SetupCallback(callback);
    }
}
