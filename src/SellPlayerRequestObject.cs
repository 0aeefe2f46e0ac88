/*
 * Builds the SellPlayer request, sending the squad Guid, the player Guid and the league level
 * under SquadID, PlayerID and LeagueLevel before registering the callback.
 */
using UnityEngine;
using NetworkCommunicationData;
using System;

public class SellPlayerRequestObject : BaseRequestObject
{
    public SellPlayerRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("SellPlayer");

        CommunicationData.AddValueData("SquadID", args.SquadID);
        CommunicationData.AddValueData("PlayerID", args.PlayerID);
        // LeagueLevel is an int and defaults to 0 when unset.
        CommunicationData.AddValueData("LeagueLevel", args.LeagueLevel);

        SetupCallback(callback);
    }

    public struct Params
    {
        public Guid UserID;
        public Guid SquadID;
        public Guid PlayerID;
        public int LeagueLevel;
    }
}
