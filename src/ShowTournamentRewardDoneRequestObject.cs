/*
 * Builds a ShowTournamentRewardDone request that sends no values, only the operation name, and
 * registers the callback.
 */
using NetworkCommunicationData;


using UnityEngine;


public class ShowTournamentRewardDoneRequestObject : BaseRequestObject
{
    public ShowTournamentRewardDoneRequestObject(ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("ShowTournamentRewardDone");

        SetupCallback(callback);
    }
}
