/*
 * Holds two cup requests that share the keys clubId and cupId: RequestNewCupGame also sends a
 * MatchData object and a skip-live-match flag, while RequestCupOpponent sends only the two Guids.
 */
using UnityEngine;
using NetworkCommunicationData;
using System;

public class RequestNewCupGameRequestObject : BaseRequestObject
{
    public RequestNewCupGameRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("RequestNewCupGame");

        // These keys end in lower-case "Id", unlike the clubID used by other requests, so keep the
        // spelling when editing.
        CommunicationData.AddValueData("clubId", args.ClubID);
        CommunicationData.AddValueData("cupId", args.CupID);
        CommunicationData.AddValueData("matchData", args.MatchData);
        // A default Params leaves IsSkipLiveMatch false.
        CommunicationData.AddValueData("isSkipLiveMatch", args.IsSkipLiveMatch);

        SetupCallback(callback);
    }

    public struct Params
    {
        public Guid ClubID;
        public Guid CupID;
        public MatchData MatchData;
        public bool IsSkipLiveMatch;
    }
}


public class RequestCupOpponentRequestObject : BaseRequestObject
{
    public RequestCupOpponentRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("RequestCupOpponent");

        CommunicationData.AddValueData("clubId", args.ClubID);
        CommunicationData.AddValueData("cupId", args.CupID);

        SetupCallback(callback);
    }

    public struct Params
    {
        public Guid ClubID;
        public Guid CupID;
    }
}
