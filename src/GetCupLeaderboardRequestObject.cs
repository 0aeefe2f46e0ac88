/*
 * Builds a "GetCupLeaderboard" request that carries one cup ID under "cupId", and stores the
 * callback for the reply.
 */
using System;

public class GetCupLeaderboardRequestObject : BaseRequestObject
{
    public struct Params
    {
        public Guid CupID;
    }

    public GetCupLeaderboardRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("GetCupLeaderboard");
        CommunicationData.AddValueData("cupId", args.CupID);
        SetupCallback(callback);
    }
}
