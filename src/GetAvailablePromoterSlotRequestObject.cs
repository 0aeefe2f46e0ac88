/// <summary>
/// Builds a "GetAvailableSlot" request with no values and stores its result callback.
/// </summary>
public class GetAvailablePromoterSlotRequestObject : BaseRequestObject
{
    public GetAvailablePromoterSlotRequestObject(ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("GetAvailableSlot");
        SetupCallback(callback);
    }
}
