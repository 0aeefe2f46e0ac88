/// <summary>
/// Builds a "ClaimGiftItem" request with the gift ID under "giftID" and the club ID under "clubID",
/// then stores the callback for the reply.
/// </summary>
public class ClaimGiftItemRequestObject : BaseRequestObject
{
    public struct Params
    {
        public System.Guid GiftID;
        public System.Guid ClubID;
    }
    
	public ClaimGiftItemRequestObject(Params args, ResultCallback callback)
	{
		CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("ClaimGiftItem");
	    CommunicationData.AddValueData("giftID", args.GiftID);
		CommunicationData.AddValueData("clubID", args.ClubID);
		SetupCallback(callback);
	}
}
