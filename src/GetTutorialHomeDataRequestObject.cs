/*
 * Builds a request for the operation GetTutorialHomePageMatchPreview, adding one match Guid under
 * MatchID and then registering the callback.
 */
using UnityEngine;
using NetworkCommunicationData;
using System;

public class GetTutorialHomeDataRequestObject : BaseRequestObject
{
    public GetTutorialHomeDataRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("GetTutorialHomePageMatchPreview");

        CommunicationData.AddValueData("MatchID", args.MatchID);

        SetupCallback(callback);
    }

    public struct Params
    {
        /// <summary>
        /// Defaults to Guid.Empty if the caller leaves it unset.
        /// </summary>
        public Guid MatchID;
    }
}
