/// <summary>
/// Builds an "AddEmblem" request holding the club ID under "clubID" and the emblem under "Emblem".
/// AddValueData turns the emblem into a JSON token. The result callback is then stored.
/// </summary>
public class AddEmblemRequestObject : BaseRequestObject
{
    public struct Params
    {
        public System.Guid ClubID;
        public ClubEmblemData Emblem;
    }

    public AddEmblemRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("AddEmblem");
        CommunicationData.AddValueData("clubID", args.ClubID);
        CommunicationData.AddValueData("Emblem", args.Emblem);
        SetupCallback(callback);
    }
}
