/*
 * Builds a GetTutorialTransferPlayerView request with no payload values; only the operation name
 * is set before the callback is registered.
 */
using UnityEngine;
using NetworkCommunicationData;

public class GetTutorialTransferPlayerViewRequestObject : BaseRequestObject
{
    public GetTutorialTransferPlayerViewRequestObject(ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("GetTutorialTransferPlayerView");

        SetupCallback(callback);
    }

}
