/*
 * Builds a "ClaimDailyReward" request that carries one integer reward index under "RewardIndex",
 * and stores the callback that gets the success flag.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class ClaimDailyRewardRequestObject: BaseRequestObject
{
    public struct Params
    {
        public int RewardIndex;
    }

    public ClaimDailyRewardRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("ClaimDailyReward");
        CommunicationData.AddValueData("RewardIndex", args.RewardIndex);
        SetupCallback(callback);
    }
}
