/*
 * Builds the SetActiveJersey request with the club Guid under clubID and the jersey's string
 * identifier under JerseyID; the payload matches RemoveJerseyRequestObject, only the operation
 * differs.
 */
using UnityEngine;
using NetworkCommunicationData;
using System;

public class SetActiveJerseyRequestObject : BaseRequestObject
{
    public SetActiveJerseyRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("SetActiveJersey");
        CommunicationData.AddValueData("clubID", args.ClubID);
        CommunicationData.AddValueData("JerseyID", args.JerseyID);
        SetupCallback(callback);
    }

    public struct Params
    {
        public Guid ClubID;
        public string JerseyID;
    }
}
