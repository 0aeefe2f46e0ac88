/*
 * Builds the SpeedUpRestCycle request, which sends a single squad Guid under SquadID and then
 * registers the callback that receives the result.
 */
using UnityEngine;
using NetworkCommunicationData;
using System;

public class SpeedUpRestRequestObject : BaseRequestObject
{
    public SpeedUpRestRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("SpeedUpRestCycle");

        CommunicationData.AddValueData("SquadID", args.SquadID);

        SetupCallback(callback);
    }

    public struct Params
    {
        public Guid UserID;
        public Guid SquadID;
    }
}
