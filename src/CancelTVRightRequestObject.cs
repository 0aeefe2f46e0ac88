/*
 * Builds a "CancelTVRights" request that carries only the club ID under "clubID", and stores the
 * result callback.
 */
using System;
using NetworkCommunicationData;

public class CancelTVRightRequestObject : BaseRequestObject
{
    public struct Params
    {
        public Guid ClubID;
    }

    public CancelTVRightRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("CancelTVRights");
        CommunicationData.AddValueData("clubID", args.ClubID);
        SetupCallback(callback);
    }
}
