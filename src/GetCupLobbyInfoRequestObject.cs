/*
 * Builds a "GetCupLobbyInfo" request that carries one club ID under "clubId", and stores the
 * callback for the reply.
 */
using System;

public class GetCupLobbyInfoRequestObject : BaseRequestObject
{
    public struct Params
    {
        public Guid ClubID;
    }
    public GetCupLobbyInfoRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("GetCupLobbyInfo");
        CommunicationData.AddValueData("clubId", args.ClubID);
        SetupCallback(callback);
    }
}
