/*
 * Builds a "GetMatchData" request with the given match IDs and the league competitive ID looked up
 * in the current club's data. The list goes through JToken.FromObject and becomes a JSON array; a
 * null list becomes a null entry.
 */
using System;
using System.Collections.Generic;
using NetworkCommunicationData;

public class GetMatchDataRequestObject : BaseRequestObject
{
    public GetMatchDataRequestObject(List<Guid> matchIDList, ResultCallback callback)
    {
        Guid competitiveID;
        var containsKey = Singleton<UserManager>.Instance.ClubData.Competitives.TryGetValue(CompetitiveType.League, out competitiveID);
        
        CommunicationData = new NetworkCommunicationModel("GetMatchData");
        CommunicationData.AddValueData("CompetitiveID", competitiveID);
        CommunicationData.AddValueData("MatchIDList", matchIDList);
        SetupCallback(callback);
    }
}
