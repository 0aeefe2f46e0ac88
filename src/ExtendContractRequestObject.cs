/// <summary>
/// Builds an "ExtendPlayerContract" request with the squad and player IDs and an integer league
/// level. It then stores the callback that receives the success flag and the full reply.
/// </summary>
public class ExtendContractRequestObject : BaseRequestObject
{
    public struct Params
    {
        public System.Guid UserID;
        public System.Guid SquadID;
        public System.Guid PlayerID;
        public int LeagueLevel;
    }

    public ExtendContractRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("ExtendPlayerContract");
        CommunicationData.AddValueData("SquadID", args.SquadID);
        CommunicationData.AddValueData("PlayerID", args.PlayerID);
        CommunicationData.AddValueData("LeagueLevel", args.LeagueLevel);
        SetupCallback(callback);
    }
}
