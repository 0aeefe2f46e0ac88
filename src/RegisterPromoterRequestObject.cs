/*
 * Holds two requests about promoters for a club: RegisterPromoter sends a club Guid plus a list of
 * player Guids, and UnRegisterPromoter sends only the club Guid.
 */
using NetworkCommunicationData;
using System.Collections.Generic;
using System;
public class RegisterPromoterRequestObject : BaseRequestObject
{
    public RegisterPromoterRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("RegisterPromoter");
        CommunicationData.AddValueData("ClubID", args.ClubID);
        // The whole PlayerIDs list goes under the singular key PlayerID.
        CommunicationData.AddValueData("PlayerID", args.PlayerIDs);
        SetupCallback(callback);
    }

    public struct Params
    {
        public Guid ClubID;
        public List<Guid> PlayerIDs;
    }
}

public class UnregisterPromoterRequestObject : BaseRequestObject
{
    public UnregisterPromoterRequestObject(Params args, ResultCallback callback)
    {
        // Note the capital R in the operation name UnRegisterPromoter, which differs from the
        // class name.
        CommunicationData = new NetworkCommunicationModel("UnRegisterPromoter");
        CommunicationData.AddValueData("ClubID", args.ClubID);
        SetupCallback(callback);
    }

    public struct Params
    {
        public Guid ClubID;
    }
}
