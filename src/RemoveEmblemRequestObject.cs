/*
 * Builds the RemoveEmblem request, sending the club Guid under clubID and the emblem identifier, a
 * string rather than a Guid, under EmblemID.
 */
using UnityEngine;
using NetworkCommunicationData;
using System;

public class RemoveEmblemRequestObject : BaseRequestObject
{
    public RemoveEmblemRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("RemoveEmblem");
        CommunicationData.AddValueData("clubID", args.ClubID);
        CommunicationData.AddValueData("EmblemID", args.EmblemID);
        SetupCallback(callback);
    }

    public struct Params
    {
        public Guid ClubID;
        public string EmblemID;
    }
}
