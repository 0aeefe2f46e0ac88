/*
 * Builds a GetTutorialTransferPlayer request that adds no values to the model; the constructor
 * accepts an empty Params struct and registers the callback.
 */
using UnityEngine;
using NetworkCommunicationData;
public class GetTutorialTransferPlayersRequestzObject : BaseRequestObject
{

    public GetTutorialTransferPlayersRequestzObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("GetTutorialTransferPlayer");


        SetupCallback(callback);
    }



    public struct Params
    {

    }
}
