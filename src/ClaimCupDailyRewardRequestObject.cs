/*
 * Builds a "ClaimDailyCupReward" request with the club ID and the reward ID under the keys
 * "clubId" and "rewardId", and stores the callback for the reply.
 */
using System;

public class ClaimCupDailyRewardRequestObject : BaseRequestObject
{
    public struct Params
    {
        public Guid ClubID;
        public Guid RewardID;
    }

    public ClaimCupDailyRewardRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("ClaimDailyCupReward");
        CommunicationData.AddValueData("clubId", args.ClubID);
        CommunicationData.AddValueData("rewardId", args.RewardID);
        SetupCallback(callback);
    }
}
