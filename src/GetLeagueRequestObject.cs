/*
 * Builds a "GetLeagueData" request with no values; the empty Params struct carries nothing.
 */
using NetworkCommunicationData;

public class GetLeagueRequestObject : BaseRequestObject
{
	public struct Params { } 
	public GetLeagueRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("GetLeagueData");
        SetupCallback(callback);
    }
}
