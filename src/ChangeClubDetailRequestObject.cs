/// <summary>
/// Builds a "ChangeClubDetail" request with the club ID and five text fields: club name, fan club
/// name, city, country and stadium name. It then stores the callback. AddValueData passes null
/// through, so a null string becomes a null entry under its key rather than being left out.
/// </summary>
public class ChangeClubDetailRequestObject : BaseRequestObject
{
	public struct Params
	{
		public System.Guid UserID;
		public System.Guid ClubID;
		public string ClubName;
		public string FanClubName;
		public string City;
		public string Country;
		public string StadiumName;
	}

	public ChangeClubDetailRequestObject(Params args, ResultCallback callback)
	{
		CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("ChangeClubDetail");
		CommunicationData.AddValueData("ClubID", args.ClubID);
		CommunicationData.AddValueData("ClubName", args.ClubName);
		CommunicationData.AddValueData("FanClubName", args.FanClubName);
		CommunicationData.AddValueData("City", args.City);
		CommunicationData.AddValueData("Country", args.Country);
		CommunicationData.AddValueData("StadiumName", args.StadiumName);
		SetupCallback(callback);
	}
}
