/*
 * Builds the GetTutorialFixture request, reading the club ID from the UserManager singleton at
 * construction, so that club data must already be set.
 */
using UnityEngine;
using NetworkCommunicationData;

public class TutorialFixtureRequestObject : BaseRequestObject
{
    public TutorialFixtureRequestObject(ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("GetTutorialFixture");
        CommunicationData.AddValueData("ClubID", Singleton<UserManager>.Instance.ClubData.ID);
        SetupCallback(callback);
    }
}
