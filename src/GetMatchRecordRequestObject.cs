/*
 * Builds a "GetLiveMatchResult" request that carries the match ID under "MatchID", and stores the
 * callback for the reply.
 */
using System;
using NetworkCommunicationData;

public class GetMatchRecordRequestObject : BaseRequestObject
{
    public struct Params
    {
        public Guid matchID;
        public Guid clubID;
    }

    public GetMatchRecordRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("GetLiveMatchResult");
        CommunicationData.AddValueData("MatchID", args.matchID);
        SetupCallback(callback);
    }
}
