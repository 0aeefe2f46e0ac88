/*
 * Builds a "GetTrainingBonus" request that carries one squad ID under "SquadID", and stores the
 * result callback.
 */
using System;

public class GetTrainingBonusRequestObject : BaseRequestObject
{
    public struct Params
	{
		public Guid SquadID;
	}

	public GetTrainingBonusRequestObject(Params args, ResultCallback callback)
    {
		CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("GetTrainingBonus");
		CommunicationData.AddValueData("SquadID", args.SquadID);
		SetupCallback(callback);
    }
}
