/*
 * Builds the UseHealthPack request with a squad Guid plus two lists, player Guids under PlayerList
 * and ints under DayList, sent as given and not checked here.
 */
using UnityEngine;
using NetworkCommunicationData;
using System.Collections.Generic;
using System;

public class UseHealthPackRequestObject : BaseRequestObject
{
    public UseHealthPackRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("UseHealthPack");

        CommunicationData.AddValueData("SquadID", args.SquadID);
        CommunicationData.AddValueData("PlayerList", args.Players);
        CommunicationData.AddValueData("DayList", args.Days);

        SetupCallback(callback);
    }

    public struct Params
    {
        public Guid UserID;
        public Guid SquadID;
        public List<Guid> Players;
        public List<int> Days;
    }
}
