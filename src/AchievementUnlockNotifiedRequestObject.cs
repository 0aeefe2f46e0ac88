/// <summary>
/// Builds a request for the action "SetAchievementNotified" that carries one integer under the key
/// "Achievement", then stores the callback that will receive the reply.
/// </summary>
public class AchievementUnlockNotifiedRequestObject : BaseRequestObject
{
    public struct Params
    {
        public int Achievement;
    }

    public AchievementUnlockNotifiedRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("SetAchievementNotified");
        CommunicationData.AddValueData("Achievement", args.Achievement);
        SetupCallback(callback);
    }
}
