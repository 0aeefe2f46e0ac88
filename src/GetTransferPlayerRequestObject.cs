/*
 * Builds the GetTransferPlayer request: the constructor creates the communication model, adds the
 * league Guid under the key leagueID, and then registers the result callback.
 */
using UnityEngine;
using NetworkCommunicationData;
using System;

public class GetTransferPlayerRequestObject : BaseRequestObject
{
    public GetTransferPlayerRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("GetTransferPlayer");
        CommunicationData.AddValueData("leagueID", args.LeagueID);

        SetupCallback(callback);
    }

    public struct Params
    {
        public Guid LeagueID;
    }
}
