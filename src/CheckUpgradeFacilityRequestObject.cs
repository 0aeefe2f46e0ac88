/// <summary>
/// Builds a "CheckUpgradeFacility" request with no values and stores its result callback.
/// </summary>
public class CheckUpgradeFacilityRequestObject : BaseRequestObject
{
    public CheckUpgradeFacilityRequestObject(ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("CheckUpgradeFacility");
        SetupCallback(callback);
    }
}
