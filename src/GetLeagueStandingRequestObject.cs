/*
 * Builds a "GetLeagueStanding" request that carries one league ID under "leagueID", and stores the
 * callback for the reply.
 */
using System;
using NetworkCommunicationData;

public class GetLeagueStandingRequestObject : BaseRequestObject
{
	public struct Params
	{
		public Guid leagueID;
	}
	public GetLeagueStandingRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("GetLeagueStanding");
        CommunicationData.AddValueData("leagueID", args.leagueID);
        SetupCallback(callback);
    }
}
