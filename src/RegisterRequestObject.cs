/*
 * Builds the RegisterAndLogin request, which sends the same UID and FBID keys as the Authenticate
 * request plus six profile strings: manager name, club name, city, stadium name, nation and
 * country.
 */
using UnityEngine;
using NetworkCommunicationData;

public class RegisterRequestObject : BaseRequestObject 
{

    public RegisterRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("RegisterAndLogin");
        CommunicationData.AddValueData("UID", args.UID);
        // As in LoginRequestObject, the FacebookID field is sent under the key FBID.
        CommunicationData.AddValueData("FBID", args.FacebookID);
        CommunicationData.AddValueData("ManagerName", args.ManagerName);
        CommunicationData.AddValueData("ClubName", args.ClubName);
        CommunicationData.AddValueData("City", args.City);
        CommunicationData.AddValueData("StadiumName", args.StadiumName);
        CommunicationData.AddValueData("Nation", args.Nation);
        CommunicationData.AddValueData("Country", args.Country);
        // The constructor checks none of the eight strings before adding them.
        SetupCallback(callback);
    }
    
    public struct Params
    {
        public string UID;
        public string FacebookID;
        public string ManagerName;
        public string ClubName;
        public string City;
        public string StadiumName;
        public string Nation;
        public string Country;
    }
}
