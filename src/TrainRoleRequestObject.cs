/*
 * Builds the TrainRole request, sending the squad Guid, the player Guid, the role as a string and
 * a Pause flag under SquadID, PlayerID, Role and Pause.
 */
using UnityEngine;
using NetworkCommunicationData;
using System;

public class TrainRoleRequestObject : BaseRequestObject
{
    public TrainRoleRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("TrainRole");

        CommunicationData.AddValueData("SquadID", args.SquadID);
        CommunicationData.AddValueData("PlayerID", args.PlayerID);
        CommunicationData.AddValueData("Role", args.Role);
        CommunicationData.AddValueData("Pause", args.Pause);

        SetupCallback(callback);
    }

    public struct Params
    {
        public Guid SquadID;
        public Guid PlayerID;

        public string Role;
        /// <summary>
        /// Defaults to false when the caller does not set it.
        /// </summary>
        public bool Pause;
    }
}
