/*
 * Builds a "GetRegisterCost" request with the club ID and a list of player IDs. The list is sent
 * as a JSON array, or as a null entry when it is unset.
 */
using System;
using System.Collections.Generic;

public class GetRegisterPromoterCostRequestObject : BaseRequestObject
{
    public struct Params
    {
        public Guid ClubID;
        public List<Guid> Players;
    }

    public GetRegisterPromoterCostRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("GetRegisterCost");
        CommunicationData.AddValueData("ClubID", args.ClubID);
        CommunicationData.AddValueData("Players", args.Players);
        SetupCallback(callback);
    }
}
