/*
 * Builds a "GetPlayerView" request with the player ID, the club ID and an integer league level
 * under lower-camel keys, then stores the callback for the reply.
 */
using System;
using NetworkCommunicationData;

public class GetPlayerViewDataRequestObject : BaseRequestObject
{
	public struct Params
	{
		public Guid playerID;
		public Guid clubID;
		public int leagueLevel;
	}
	public GetPlayerViewDataRequestObject(Params args, ResultCallback callback)
	{
		CommunicationData = new NetworkCommunicationModel("GetPlayerView");
		CommunicationData.AddValueData("playerID", args.playerID);
		CommunicationData.AddValueData("clubID", args.clubID);
		CommunicationData.AddValueData("leagueLevel", args.leagueLevel);
		SetupCallback(callback);
	}
}
