/*
 * Builds the RegisterSponsorship request, adding the club Guid under clubID and the chosen
 * SponsorshipOption value under option, then registering the callback.
 */
using UnityEngine;
using NetworkCommunicationData;
using System;

public class RegisterSponsorshipRequestObject : BaseRequestObject
{
    public RegisterSponsorshipRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("RegisterSponsorship");

        CommunicationData.AddValueData("clubID", args.ClubID);
        CommunicationData.AddValueData("option", args.Option);

        SetupCallback(callback);
    }

    public struct Params
    {
        public Guid ClubID;
        /// <summary>
        /// Passed to AddValueData as the enum value, not converted first.
        /// </summary>
        public SponsorshipOption Option;
    }
}
