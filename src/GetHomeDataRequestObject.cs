/*
 * Builds a "GetHomePageMatchPreview" request with the match, competitive and club IDs, each under
 * its own key, and stores the callback for the reply.
 */
using System;
using NetworkCommunicationData;

public class GetHomeDataRequestObject : BaseRequestObject
{
    public struct Params
    {
        public Guid MatchID;
        public Guid CompetitiveID;
        public Guid ClubID;
    }

    public GetHomeDataRequestObject(Params args, ResultCallback callback)
	{
		CommunicationData = new NetworkCommunicationModel("GetHomePageMatchPreview");
	    CommunicationData.AddValueData("MatchID", args.MatchID);
		CommunicationData.AddValueData("CompetitiveID", args.CompetitiveID);
		CommunicationData.AddValueData("ClubID", args.ClubID);
		SetupCallback(callback);
	}
}
