/*
 * Builds the GetTrainingResult request from a club Guid, a list of player Guids and a list of
 * drill strings, sent under ClubID, PlayerList and DrillList.
 */
using UnityEngine;
using NetworkCommunicationData;
using System.Collections.Generic;
using System;

public class TrainPlayersRequestObject : BaseRequestObject
{
    public TrainPlayersRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("GetTrainingResult");

        CommunicationData.AddValueData("ClubID", args.ClubID);
        CommunicationData.AddValueData("PlayerList", args.Players);
        CommunicationData.AddValueData("DrillList", args.Drills);

        SetupCallback(callback);
    }

    public struct Params
    {
        public Guid ClubID;
        /// <summary>
        /// Left null if the caller does not set it; the constructor does not check.
        /// </summary>
        public List<Guid> Players;
        public List<string> Drills;
    }
}
