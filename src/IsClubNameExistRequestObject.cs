/*
 * Builds an IsClubNameExist request that sends the given club name string under clubName and
 * registers the callback that receives the result.
 */
using NetworkCommunicationData;

public class IsClubNameExistRequestObject : BaseRequestObject
{
    public IsClubNameExistRequestObject(string clubName, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("IsClubNameExist");
        CommunicationData.AddValueData("clubName", clubName);

        SetupCallback(callback);
    }
}
