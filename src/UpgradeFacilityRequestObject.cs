/*
 * Builds the UpgradeFacility request, adding the FacilityType enum value under FacilityType and
 * the club Guid under clubID, then registering the callback.
 */
using UnityEngine;
using NetworkCommunicationData;
using System;

public class UpgradeFacilityRequestObject : BaseRequestObject
{
    public UpgradeFacilityRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("UpgradeFacility");
        CommunicationData.AddValueData("FacilityType", args.facilityType);
        CommunicationData.AddValueData("clubID", args.clubID);
        SetupCallback(callback);
    }

    public struct Params
    {
        /// <summary>
        /// Passed as the enum value itself.
        /// </summary>
        public FacilityType facilityType;
        public Guid clubID;
    }
}
