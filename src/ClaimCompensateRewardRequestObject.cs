/*
 * Defines reward and compensation data and builds a "ClaimCompensateReward" request. The request
 * places the whole CompensationModel under one key, which JToken.FromObject turns into nested
 * JSON.
 */
using System.Collections.Generic;
using UnityEngine;

public struct RewardModel
{
    public string reward;
    public double amount;

    /// <summary>
    /// Joins the name and amount with no separator; for example, reward "coins" with amount 50
    /// gives "coins50".
    /// </summary>
    public string ToString()
    {
        return reward + amount.ToString();
    }
}
    
public class CompensationModel
{
    public string CompensateName;
    public string RecheckToken;
    public List<RewardModel> Rewards = new List<RewardModel>();
}

public class ClaimCompensateRewardRequestObject : BaseRequestObject
{
    public ClaimCompensateRewardRequestObject(CompensationModel args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("ClaimCompensateReward");
        CommunicationData.AddValueData("CompensateReward", args);
        SetupCallback(callback);
    }
}
