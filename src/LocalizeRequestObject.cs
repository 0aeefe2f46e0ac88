/*
 * Builds an IsLangUpdate request from a language ID and a version string, both sent as strings,
 * then registers the callback that receives the result.
 */
using UnityEngine;
using System;
using NetworkCommunicationData;

public class LocalizeRequestObject : BaseRequestObject
{
    public LocalizeRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("IsLangUpdate");

        CommunicationData.AddValueData("LangID", args.LangID);
        CommunicationData.AddValueData("Version", args.Version);

        SetupCallback(callback);
    }

    public struct Params
    {
        public string LangID;
        public string Version;
    }
}
