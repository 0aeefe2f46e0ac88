/*
 * Builds the SetActiveEmblem request with the club Guid under clubID and the emblem's string
 * identifier under EmblemID; the payload matches RemoveEmblemRequestObject, only the operation
 * differs.
 */
using UnityEngine;
using NetworkCommunicationData;
using System;

public class SetActiveEmblemRequestObject : BaseRequestObject
{
    public SetActiveEmblemRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("SetActiveEmblem");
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
