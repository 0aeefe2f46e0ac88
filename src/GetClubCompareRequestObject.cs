/*
 * Builds a "GetClubCompare" request with the club's ID and the opponent's ID. The opponent's ID
 * goes under the key "OpponantClubID", so changing that spelling changes the key that is sent.
 */
using System;

public class GetClubCompareRequestObject : BaseRequestObject
{
    public struct Params
    {
        public Guid ClubID;
        public Guid OpponentClubID;
    }

    public GetClubCompareRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("GetClubCompare");
        CommunicationData.AddValueData("ClubID", args.ClubID);
        CommunicationData.AddValueData("OpponantClubID", args.OpponentClubID);
        SetupCallback(callback);
    }
}
