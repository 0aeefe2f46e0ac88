/*
 * Builds a "GetLeaderboard" request with no values and stores the callback.
 */
using NetworkCommunicationData;

public class GetLeaderboard : BaseRequestObject
{
    public GetLeaderboard(ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("GetLeaderboard");
        SetupCallback(callback);
    }
}
