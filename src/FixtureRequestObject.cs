/// <summary>
/// Builds a "GetFixture" request. Its club ID is read from the user manager's current club data,
/// not from a parameter, so that data must be loaded first.
/// </summary>
public class FixtureRequestObject : BaseRequestObject
{
    public FixtureRequestObject(ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("GetFixture");
        CommunicationData.AddValueData("ClubID", Singleton<UserManager>.Instance.ClubData.ID);
        SetupCallback(callback);
    }
}
