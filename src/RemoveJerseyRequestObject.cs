/*
 * Builds the RemoveJersey request, sending the club Guid under clubID and the jersey identifier, a
 * string rather than a Guid, under JerseyID, then registering the callback.
 */
using UnityEngine;
using NetworkCommunicationData;
using System;

public class RemoveJerseyRequestObject : BaseRequestObject
{
    public RemoveJerseyRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("RemoveJersey");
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
