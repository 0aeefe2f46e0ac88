/*
 * Top menu strip that shows the user's club tier badge, the fame number and a fill bar of progress
 * through the current tier, plus a button that loads and opens the leaderboard popup. setClubFame
 * resolves the tier from fame through DataManager, reads that tier's Lower and Upper bounds to
 * fill the bar, and hands the tier and ranking to ClubFameBadge.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using TMPro;
using Newtonsoft.Json.Linq;

public class ClubFameTopMenu : MonoBehaviour {
    [SerializeField]
    private ClubFameBadge clubFameBadge;

    [SerializeField]
    private RectTransform rectBackBar;

    [SerializeField]
    private RectTransform rectBlueBar;


    [SerializeField]
    private Image barImage;

    [SerializeField]
    private TextMeshProUGUI clubFameText;

    [SerializeField]
    private Button leaderboardButton;

    [SerializeField]
    private float widthTmp;

    void Start() {
        // Clearing the listeners first means the click opens the popup once, even if listeners
        // were also assigned in the Inspector.
        widthTmp = rectBlueBar.sizeDelta.x;
        leaderboardButton.onClick.RemoveAllListeners();
        leaderboardButton.onClick.AddListener(OpenLeaderBoardPopup);
    }

    void Update() {}

    public void OpenLeaderBoardPopup() {
        LoaderPopup.Show();
        // The loader is hidden in both cases; the popup opens only when the request succeeded.
        NetworkController.Instance.GetLeaderboard((bool success, JObject data) => {
            if (!success) {
                LoaderPopup.Hide();
                return;
            }
            Debug.Log(data);
            List<LeaderboardData> leaderBoard = NetworkResponseHelper.GetData<List<LeaderboardData>>(NetworkKeys.leaderboardList, data);
            LoaderPopup.Hide();
            // SpawnPopup's result is cast to LeaderBoardPopup, and LoadData fills it with the
            // parsed list.
            LeaderBoardPopup popup = (LeaderBoardPopup) UIManager.inst.SpawnPopup("LeaderBoardPopup");
            popup.LoadData(leaderBoard);
        });
    }

    public void setClubFame(long clubFame, long worldRanging) {
        string clubTier = Singleton<DataManager>.Instance.GetClubTier(clubFame);
        int upper = Singleton<DataManager>.Instance.ClubFameSettings.ClubTier[clubTier].Upper;
        int lower = Singleton<DataManager>.Instance.ClubFameSettings.ClubTier[clubTier].Lower;
        // upper - lower is computed as an int and then widened to long. Example: Lower 1000, Upper
        // 2000 and fame 1500 give value 500 and range 1000, so the bar is half full.
        long range = upper - lower;
        long value = clubFame - lower;
       
        clubFameBadge.SetClubFameBadge(clubTier, worldRanging);

        setValueBar(value, range);
        clubFameText.text = (clubFame).ToString();
    }


    void setValueBar(float value, float max) {
        // The ratio is written straight to fillAmount, which Unity clamps to the 0 to 1 range.
        barImage.fillAmount = value / max;
    }
}
