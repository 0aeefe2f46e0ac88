/*
 * Holds one club's profile as shown in the club comparison popup. CompareClubs shows a loader,
 * requests both clubs' data by id, reads the own and opponent records from the reply and opens the
 * popup with them.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

[Serializable]
public class ClubCompareData
{
    public ClubJerseyData ActiveJersey;
    public ClubEmblemData ActiveEmblem;
    public string ClubName;
    public float CAScore;
    public DateTime FoundedDate;
    public int LeagueLevel;
    public string ManagerName;
    public string Nationality;
    public string Location;
    public decimal Cash;
    public string Stadium;
    public int StadiumCapacity;
    public string FanClub;
    public float AverageAge;
    public decimal TeamValue;
    public List<MatchResult> Form;
    public int CurrentPosition;
    public SquadData Squad;
    /// <summary>
    /// This starts as an empty dictionary instead of null.
    /// </summary>
    public Dictionary<int, int> ActiveAchievementSticker = new Dictionary<int, int>();
    public long ClubFame;
    public long WorldRanking;
    public string FBID;

    public static void CompareClubs(Guid clubID,Guid opponentClubID)
    {
        LoaderPopup.Show();
        // The loader popup is hidden only inside this callback, whatever the success flag says;
        // the data is read only when the request reports success.
        NetworkController.Instance.GetClubComparisonInfo(clubID, opponentClubID, (success, data) => {
            LoaderPopup.Hide();
            if (!success)
                return;
            UnityEngine.Debug.Log(data);
            // Both records are read from the same reply, under the ownClub and opponentClub keys.
            var clubData = NetworkResponseHelper.GetData<ClubCompareData>(NetworkKeys.ownClub, data);
            var opponentData = NetworkResponseHelper.GetData<ClubCompareData>(NetworkKeys.opponentClub, data);

            ClubComparePopup popup = UIManager.inst.SpawnPopup("ClubComparePopup").GetComponent<ClubComparePopup>();
            // The popup receives the opponent's id but not the club's own id.
            popup.SetPopUpData(clubData,opponentData, opponentClubID);
        });
    }
}
