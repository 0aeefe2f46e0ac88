/// <summary>
/// Builds a "BuyTransferPlayer" request with the league, player and club IDs under lower-camel
/// keys. It then stores the callback that gets the success flag and the full reply.
/// </summary>
public class BuyTransferPlayerRequestObject : BaseRequestObject
{
    public struct Params
    {
        public System.Guid LeagueID;
        public System.Guid PlayerID;
        public System.Guid ClubID;
    }

    public BuyTransferPlayerRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("BuyTransferPlayer");
        CommunicationData.AddValueData("leagueID", args.LeagueID);
        CommunicationData.AddValueData("playerID", args.PlayerID);
        CommunicationData.AddValueData("clubID", args.ClubID);
        SetupCallback(callback);
    }
}
