/*
 * Builds the Authenticate request, sending UID and the Facebook ID; the Params field FacebookID
 * goes out under the shorter key FBID.
 */
using UnityEngine;
using NetworkCommunicationData;

public class LoginRequestObject : BaseRequestObject 
{

    public LoginRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("Authenticate");
        CommunicationData.AddValueData("UID", args.UID);
        CommunicationData.AddValueData("FBID", args.FacebookID);
        SetupCallback(callback);
    }
    
    public struct Params
    {
        public string UID;
        public string FacebookID;
    }
}
