/// <summary>
/// Builds a "GetFinancialRecord" request with no values and stores its result callback.
/// </summary>
public class GetFinancialRecordRequestObject : BaseRequestObject
{
    public GetFinancialRecordRequestObject(ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationData.NetworkCommunicationModel("GetFinancialRecord");
        SetupCallback(callback);
    }
}
