/// <summary>
/// Builds a "ChangePlayerDetail" request with the squad and player IDs, first name, last name,
/// nationality and shirt number, then stores the callback. Name or nationality strings left null
/// become null entries.
/// </summary>
public class ChangePlayerDetailRequestObject : BaseRequestObject
{
    public struct Params
    {
        public System.Guid UserID;
        public System.Guid SquadID;
        public System.Guid PlayerID;
        public string FirstName;
        public string LastName;
        public string Nationality;
        public int ShirtNumber;
    }

    public ChangePlayerDetailRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("ChangePlayerDetail");
        CommunicationData.AddValueData("SquadID", args.SquadID);
        CommunicationData.AddValueData("PlayerID", args.PlayerID);
        CommunicationData.AddValueData("FirstName", args.FirstName);
        CommunicationData.AddValueData("LastName", args.LastName);
        CommunicationData.AddValueData("Nationality", args.Nationality);
        // The shirt number is added as given; nothing here checks its range, so zero or negative
        // numbers go into the request unchanged.
        CommunicationData.AddValueData("ShirtNumber", args.ShirtNumber);
        SetupCallback(callback);
    }
}
