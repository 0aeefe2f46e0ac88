/// <summary>
/// Builds a "BuyTutorialTransferPlayer" request carrying the player and club IDs under "playerID"
/// and "clubID", and stores the callback for the reply.
/// </summary>
public class BuyTutorialTransferPlayerRequestObject : BaseRequestObject
{
    public struct Params
    {
        public System.Guid PlayerID;
        public System.Guid ClubID;
    }

    public BuyTutorialTransferPlayerRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("BuyTutorialTransferPlayer");
        CommunicationData.AddValueData("playerID", args.PlayerID);
        CommunicationData.AddValueData("clubID", args.ClubID);
        SetupCallback(callback);
    }
}
