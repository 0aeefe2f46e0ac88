/// <summary>
/// Builds a "ClaimTrainingReward" request that places the whole Params struct under "Reward". The
/// struct is sent as an object with Reward and Amount fields.
/// </summary>
public class ClaimTrainingRewardRequestObject : BaseRequestObject
{
    public struct Params
    {
        public string Reward;
        public double Amount;
    }

    public ClaimTrainingRewardRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("ClaimTrainingReward");
        CommunicationData.AddValueData("Reward", args);
        SetupCallback(callback);
    }
}
