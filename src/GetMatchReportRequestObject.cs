/*
 * Builds a "GetMatchReport" request from the match ID and club ID passed directly as arguments,
 * and stores the callback.
 */
using System;
using NetworkCommunicationData;

public class GetMatchReportRequestObject : BaseRequestObject
{
    public GetMatchReportRequestObject(Guid matchID, Guid clubID, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("GetMatchReport");
        CommunicationData.AddValueData("MatchID", matchID);
	    CommunicationData.AddValueData("ClubID", clubID);
        SetupCallback(callback);
    }
}
