/*
 * Builds a RushFacility request that carries only the operation name and the callback.
 */
using NetworkCommunicationData;
public class RushFaciliyRequestObject : BaseRequestObject
{
    public RushFaciliyRequestObject(ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("RushFacility");
        SetupCallback(callback);
    }
}
