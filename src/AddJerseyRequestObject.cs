/// <summary>
/// Builds an "AddJersey" request holding the club ID under "clubID" and the jersey under "Jersey".
/// AddValueData turns the jersey into a JSON token. The result callback is then stored.
/// </summary>
public class AddJerseyRequestObject : BaseRequestObject
{
    public struct Params
    {
        public System.Guid ClubID;
        public ClubJerseyData Jersey;
    }

    public AddJerseyRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("AddJersey");
        CommunicationData.AddValueData("clubID", args.ClubID);
        CommunicationData.AddValueData("Jersey", args.Jersey);
        SetupCallback(callback);
    }
}
