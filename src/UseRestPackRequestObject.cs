/*
 * Builds the UseRestPack request with a squad Guid plus a list of player Guids under PlayerList
 * and a list of ints under RestPackList, the same shape as the health and morale pack requests.
 */
using UnityEngine;
using NetworkCommunicationData;
using System.Collections.Generic;
using System;

public class UseRestPackRequestObject : BaseRequestObject
{
    public UseRestPackRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("UseRestPack");

        CommunicationData.AddValueData("SquadID", args.SquadID);
        CommunicationData.AddValueData("PlayerList", args.Players);
        CommunicationData.AddValueData("RestPackList", args.RestPacks);

        SetupCallback(callback);
    }

    public struct Params
    {
        public Guid UserID;
        public Guid SquadID;
        public List<Guid> Players;
        public List<int> RestPacks;
    }
}
