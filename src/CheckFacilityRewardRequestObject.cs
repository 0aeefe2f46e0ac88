/// <summary>
/// Builds a "CheckFacilityReward" request with no values and stores its result callback.
/// </summary>
public class CheckFacilityRewardRequestObject : BaseRequestObject
{
    public CheckFacilityRewardRequestObject(ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("CheckFacilityReward");
        SetupCallback(callback);
    }
}
