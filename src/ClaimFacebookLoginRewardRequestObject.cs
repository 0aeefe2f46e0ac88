/*
 * Builds a login-reward claim request that sends the given name-to-amount dictionary under
 * "reward". The dictionary becomes a JSON object whose property names are its keys.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class ClaimFacebookLoginRewardRequestObject: BaseRequestObject
{
    public ClaimFacebookLoginRewardRequestObject(Dictionary<string,double> args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("ClaimFacebookLoginReward");
        CommunicationData.AddValueData("reward", args);
        SetupCallback(callback);
    }
}
