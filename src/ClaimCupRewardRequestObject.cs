/*
 * Builds a "ClaimUnclaimedReward" request with the club ID and the reward ID under "clubId" and
 * "rewardId", and stores the callback for the reply.
 */
using System;

public class ClaimCupRewardRequestObject : BaseRequestObject
{
    public struct Params
    {
        public Guid ClubID;
        public Guid RewardID;
    }

    public ClaimCupRewardRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("ClaimUnclaimedReward");
        CommunicationData.AddValueData("clubId", args.ClubID);
        CommunicationData.AddValueData("rewardId", args.RewardID);
        SetupCallback(callback);
    }
}
