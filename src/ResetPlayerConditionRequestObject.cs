/*
 * Builds the ResetCondition request, which sends one squad Guid under SquadID and then registers
 * the result callback.
 */
using UnityEngine;
using NetworkCommunicationData;
using System;

public class ResetPlayerConditionRequestObject : BaseRequestObject
{
    public ResetPlayerConditionRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("ResetCondition");
        CommunicationData.AddValueData("SquadID", args.SquadID);
        SetupCallback(callback);
    }

    public struct Params
    {
        public Guid SquadID;
    }
}
