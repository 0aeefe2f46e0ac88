/*
 * Builds the TutorialCheckPoint request, which sends one milestone string under Milestone and then
 * registers the result callback.
 */
using UnityEngine;
using NetworkCommunicationData;
using System;

public class UpdateTutorialCheckPointRequestObject : BaseRequestObject
{
    public UpdateTutorialCheckPointRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("TutorialCheckPoint");

        CommunicationData.AddValueData("Milestone", args.Milestone);

        SetupCallback(callback);
    }

    public struct Params
    {
        public Guid UserID;
        /// <summary>
        /// Sent as given; nothing here checks it for null or empty.
        /// </summary>
        public string Milestone;
    }
}
