/*
 * Builds the PurchaseInAppPackage request from a package name and a league level, adding them
 * under PackageName and LeagueLevel before registering the callback.
 */
using UnityEngine;
using NetworkCommunicationData;
using System;


public class PurchasePackageRequestObject : BaseRequestObject
{
    public PurchasePackageRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("PurchaseInAppPackage");

        CommunicationData.AddValueData("PackageName", args.PackageName);
        CommunicationData.AddValueData("LeagueLevel", args.LeagueLevel);
        SetupCallback(callback);
    }

    public struct Params
    {
        public Guid UserID;
        public string PackageName;
        /// <summary>
        /// An unset level defaults to 0 and is still sent.
        /// </summary>
        public int LeagueLevel;
    }
}
