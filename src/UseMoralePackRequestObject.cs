/*
 * Builds the UseMoralePack request with a squad Guid plus a list of player Guids under PlayerList
 * and a list of ints under MoralePackList; it has the same shape as UseHealthPackRequestObject.
 */
using UnityEngine;
using NetworkCommunicationData;
using System.Collections.Generic;
using System;

public class UseMoralePackRequestObject : BaseRequestObject
{
    public UseMoralePackRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("UseMoralePack");

        CommunicationData.AddValueData("SquadID", args.SquadID);
        CommunicationData.AddValueData("PlayerList", args.Players);
        CommunicationData.AddValueData("MoralePackList", args.MoralePacks);

        SetupCallback(callback);
    }

    public struct Params
    {
        public Guid UserID;
        public Guid SquadID;
        public List<Guid> Players;
        public List<int> MoralePacks;
    }
}
