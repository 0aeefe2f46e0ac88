/*
 * Builds a "GetMatchConstraint" request with the match ID and the club ID under "MatchID" and
 * "ClubID", and stores the callback for the reply.
 */
using System;
using NetworkCommunicationData;

public class GetMatchContraintRequestObject : BaseRequestObject
{
    public struct Params
    {
        public Guid MatchID;
        public Guid ClubID;
    }

    public GetMatchContraintRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("GetMatchConstraint");
        CommunicationData.AddValueData("MatchID", args.MatchID);
        CommunicationData.AddValueData("ClubID", args.ClubID);
        SetupCallback(callback);
    }
}
