/*
 * Builds the WatchVideoAds request from a league level and a placement name, sent under
 * LeagueLevel and PlacementName, then registers the callback.
 */
using UnityEngine;
using NetworkCommunicationData;
using System;

public class WatchVideoAdRequestObject : BaseRequestObject 
{

    public WatchVideoAdRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("WatchVideoAds");
        CommunicationData.AddValueData("LeagueLevel", args.LeagueLevel);
        CommunicationData.AddValueData("PlacementName", args.PlacementName);
        SetupCallback(callback);
    }
    
    public struct Params
    {
        public Guid UserID;
        /// <summary>
        /// Defaults to 0 when unset and is still sent.
        /// </summary>
        public int LeagueLevel;
        public string PlacementName;
    }
}
