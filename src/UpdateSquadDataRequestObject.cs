/*
 * Holds two request classes that build identical UpdateSquadData payloads: a formation list of
 * UnitLineUp entries, a SubSquad map from string keys to Guid lists, and a Tactics map from Guid
 * to string.
 */
using UnityEngine;
using NetworkCommunicationData;
using System;
using System.Collections.Generic;

public class UpdateSquadDataRequestObject : BaseRequestObject
{
    public UpdateSquadDataRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("UpdateSquadData");
        CommunicationData.AddValueData("Formation", args.Formation);
        CommunicationData.AddValueData("SubSquad", args.SubSquad);
        // The constructor checks none of the three for null before adding it.
        CommunicationData.AddValueData("Tactics", args.Tactics);

        SetupCallback(callback);
    }

    public struct Params
    {
        public List<UnitLineUp> Formation;
        public Dictionary<string, List<Guid>> SubSquad;
        public Dictionary<Guid, string> Tactics;
    }
}


/// <summary>
/// Same operation name, keys and Params shape as UpdateSquadDataRequestObject, so either class
/// produces the same request for the same arguments.
/// </summary>
public class UpdateSquadDataRequestObjectNew : BaseRequestObject
{
    public UpdateSquadDataRequestObjectNew(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("UpdateSquadData");
        CommunicationData.AddValueData("Formation", args.Formation);
        CommunicationData.AddValueData("SubSquad", args.SubSquad);
        CommunicationData.AddValueData("Tactics", args.Tactics);

        SetupCallback(callback);
    }

    public struct Params
    {
        public List<UnitLineUp> Formation;
        public Dictionary<string, List<Guid>> SubSquad;
        public Dictionary<Guid, string> Tactics;
    }
}
