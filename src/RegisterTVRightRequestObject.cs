/*
 * Builds the RegisterTVRights request with the club Guid under clubID and a TVRightOption value
 * under option; it mirrors RegisterSponsorshipRequestObject except for the operation name and
 * option type.
 */
using UnityEngine;
using NetworkCommunicationData;
using System;

public class RegisterTVRightRequestObject : BaseRequestObject
{
    public RegisterTVRightRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("RegisterTVRights");

        CommunicationData.AddValueData("clubID", args.ClubID);
        CommunicationData.AddValueData("option", args.Option);

        SetupCallback(callback);
    }

    public struct Params
    {
        public Guid ClubID;
        public TVRightOption Option;
    }
}
