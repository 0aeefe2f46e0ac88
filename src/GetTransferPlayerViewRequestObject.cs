/*
 * Builds the GetTransferPlayerView request, adding the player Guid under playerID and the league
 * Guid under leagueID before registering the callback.
 */
using UnityEngine;
using NetworkCommunicationData;
using System;

public class GetTransferPlayerViewRequestObject : BaseRequestObject
{
    public GetTransferPlayerViewRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("GetTransferPlayerView");
        CommunicationData.AddValueData("playerID", args.playerID);
        CommunicationData.AddValueData("leagueID", args.leagueID);

        SetupCallback(callback);
    }

    public struct Params
    {
        /// <summary>
        /// An unset Guid field defaults to Guid.Empty and is still added to the payload.
        /// </summary>
        public Guid playerID;
        public Guid leagueID;
    }
}
