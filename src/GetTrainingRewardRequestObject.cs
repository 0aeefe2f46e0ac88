/// <summary>
/// Builds a "GetTrainingReward" request with no values and stores its result callback.
/// </summary>
public class GetTrainingRewardRequestObject : BaseRequestObject
{
    public GetTrainingRewardRequestObject(ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("GetTrainingReward");
        SetupCallback(callback);
    }
}
