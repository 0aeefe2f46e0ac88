/*
 * Builds a "GetSquadData" request that carries one squad ID under "SquadID", and stores the
 * callback for the reply.
 */
using System;
using NetworkCommunicationData;

public class GetSquadRequestObject : BaseRequestObject
{
    public struct Params
    {
        public Guid SquadID;
    }

	public GetSquadRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("GetSquadData");
        CommunicationData.AddValueData("SquadID", args.SquadID);
        SetupCallback(callback);
    }
}
