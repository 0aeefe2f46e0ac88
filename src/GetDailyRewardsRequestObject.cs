/// <summary>
/// Builds a "GetDailyReward" request with no values and stores its result callback.
/// </summary>
public class GetDailyRewardsRequestObject : BaseRequestObject
{
    public GetDailyRewardsRequestObject(ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("GetDailyReward");
        SetupCallback(callback);
    }
}
