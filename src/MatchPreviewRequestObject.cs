/*
 * Builds the GetMatchPreview request, sending a match Guid under MatchID and the CompetitiveID
 * Guid under CompetitiveID, then registering the result callback.
 */
using NetworkCommunicationData;
using System;
public class MatchPreviewRequestObject : BaseRequestObject
{
    public MatchPreviewRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("GetMatchPreview");
        CommunicationData.AddValueData("MatchID", args.MatchID);
        CommunicationData.AddValueData("CompetitiveID", args.CompetitiveID);
        SetupCallback(callback);
    }

    public struct Params
    {
        public Guid MatchID;
        public Guid CompetitiveID;
    }
}
