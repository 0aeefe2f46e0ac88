/*
 * Clicking the demo button requests league data from NetworkController and, on success, fills
 * dataText with the league ID, the club count and each club's ID, name and human flag; a failed
 * request is only logged and leaves the text unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeagueGroupingDemo : MonoBehaviour
{
    public Text dataText;
    private LeagueData leagueData;

    void Start()
    {
        leagueData = new LeagueData();
    }

    public void ClickLeagueDemoButton()
    {
        GetLeagueData();
    }

    public void GetLeagueData()
    {
        // Complete runs as the callback.
        NetworkController.Instance.GetLeagueData("", "UID", Complete);
    }

    private void Complete(bool isSuccess, Newtonsoft.Json.Linq.JObject networkModel)
    {
        Debug.Log(networkModel);
        if (isSuccess)
        {
            leagueData = NetworkResponseHelper.GetData<LeagueData>(NetworkKeys.leagueData, networkModel);

            string text = "League data\n";
            text += "league id: " + leagueData.ID + "\n";

            int totalClubs = leagueData.Clubs.Count;
            text += "total clubs in league: " + totalClubs + "\n";
            // Clubs print numbered from 1, so index 0 appears as club 1.
            for (int i = 0; i < totalClubs; i++)
            {
                ClubLeagueData data = leagueData.Clubs[i];
                text += "club " + (i + 1) + " id: " + data.ID + " name: " + data.Name + " isHuman: " + data.IsHuman + "\n";
            }

            dataText.text = text;
        }
        else
        {
            Debug.Log("fail");
        }
    }
}
