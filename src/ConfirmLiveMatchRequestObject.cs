/*
 * Builds a "ConfirmLiveMatch" request with the club ID, the squad ID and a tutorial-match flag.
 * The flag is stored as a JSON boolean, and the callback is kept for the reply.
 */
using System;
using NetworkCommunicationData;

public class ConfirmLiveMatchRequestObject : BaseRequestObject
{
	public struct Params
	{
        public Guid clubID;
        public Guid squadID;
        public bool isTutorialMatch;
	}

	public ConfirmLiveMatchRequestObject(Params args, ResultCallback callback)
	{
		CommunicationData = new NetworkCommunicationModel("ConfirmLiveMatch");
        CommunicationData.AddValueData("clubID", args.clubID);
        CommunicationData.AddValueData("squadID", args.squadID);
        CommunicationData.AddValueData("isTutorialMatch", args.isTutorialMatch);
        SetupCallback(callback);
	}
}
