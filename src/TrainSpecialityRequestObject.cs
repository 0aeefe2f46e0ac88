/*
 * Builds the TrainSpeciality request with the same shape as TrainRoleRequestObject, but the
 * Speciality is a Guid where TrainRole sends a role string; SquadID, PlayerID and Pause are sent
 * alike.
 */
using UnityEngine;
using NetworkCommunicationData;
using System;

public class TrainSpecialityRequestObject : BaseRequestObject 
{

    public TrainSpecialityRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("TrainSpeciality");
        CommunicationData.AddValueData("SquadID", args.SquadID);
        CommunicationData.AddValueData("PlayerID", args.PlayerID);
        CommunicationData.AddValueData("Speciality", args.Speciality);
        CommunicationData.AddValueData("Pause", args.Pause);
        SetupCallback(callback);
    }
    
    public struct Params
    {
        public Guid SquadID;
        public Guid PlayerID;
        public Guid Speciality;
        /// <summary>
        /// Defaults to false when unset.
        /// </summary>
        public bool Pause;
    }
}
