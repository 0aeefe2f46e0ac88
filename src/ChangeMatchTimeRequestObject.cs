/// <summary>
/// Builds a "ChangeMatchTime" request carrying the match ID, the new time and the competitive ID.
/// The DateTime goes through JToken.FromObject, so it is stored as a JSON date value.
/// </summary>
public class ChangeMatchTimeRequestObject : BaseRequestObject
{
    public struct Params
    {
        public System.Guid MatchID;
        public System.Guid CompetitiveID;
        public System.DateTime Time;
    }

    public ChangeMatchTimeRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("ChangeMatchTime");
        CommunicationData.AddValueData("MatchID", args.MatchID);
        CommunicationData.AddValueData("Time", args.Time);
        CommunicationData.AddValueData("CompetitiveID", args.CompetitiveID);
        SetupCallback(callback);
    }
}
