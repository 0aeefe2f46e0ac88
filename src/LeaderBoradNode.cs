/*
 * Shows one club's row on a leaderboard and decides what happens when that row is clicked. SetData
 * stores the club and its relationship to the player and fills the texts through setBaseData. It
 * then styles the frame, highlight, friend icon and rank-change arrow from the two enum values.
 * Open reads the stored clubData and relationship: the player's own row goes to the club inventory
 * page and removes the leaderboard popup, while any other row with a club ID asks the network for
 * a comparison and opens a compare popup. SetData has to run before Open for the click to use this
 * row's club.
 */
using Newtonsoft.Json.Linq;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeaderBoradNode : MonoBehaviour {
    [SerializeField]
    private GameObject content;

    [Header("Frame & BG")]
    [SerializeField]
    private RectTransform frame;
    [SerializeField]
    private Image baseBGImage;
    [SerializeField]
    private Image highlightBGImage;

    [Header("Ranking")]
    [SerializeField]
    private TextMeshProUGUI rankingText;
    [SerializeField]
    private Image rankUpImage;
    [SerializeField]
    private Image rankStayImage;
    [SerializeField]
    private Image rankDownImage;
    [SerializeField]
    private Image rankingImage;
    [SerializeField]
    private ClubFameBadge clubFameBadge;
    /// <summary>
    /// Used for ranks 1 to 3, while normalTopRankingColor covers ranks 4 to 100 and every rank that
    /// is shown as a badge instead.
    /// </summary>
    [SerializeField]
    private Color topThreeRankingColor;
    [SerializeField]
    private Color normalTopRankingColor;

    [Header("ClubFame")]
    [SerializeField]
    private TextMeshProUGUI clubFameText;

    [Header("Team")]
    [SerializeField]
    private SetEmblemTemplate emblem;
    [SerializeField]
    private TextMeshProUGUI teamNameText;
    [SerializeField]
    private Color meColorText;
    [SerializeField]
    private Color friendColorText;
    [SerializeField]
    private Color defaultColorText;
    [SerializeField]
    private Color meColor;
    [SerializeField]
    private Color defaultColor;
    [SerializeField]
    private Image friendIconImage;

    [Header("Manager Name")]
    [SerializeField]
    private TextMeshProUGUI managerNameText;

    [Header("Manager Name")]
    [SerializeField]
    private TextMeshProUGUI leagueLevelText;

    [Header("Data")]
    [SerializeField]
    private ClubData clubData;
    [SerializeField]
    private RELATIONSHIP relationship;

    private void Start() {

    }

    /// <summary>
    /// Selects which of the three arrow images SetData leaves active; each case turns exactly one
    /// of them on.
    /// </summary>
    public enum RANKINGCHANGED {
        STAY,
        DOWN,
        UP,
    }

    /// <summary>
    /// Drives both the styling switch in SetData and the branch taken in Open.
    /// </summary>
    public enum RELATIONSHIP {
        ME,
        MY_FRIEND,
        OTHER
    }

    public void Open() {
        // The player's own row needs no network call: it switches page and closes the leaderboard
        // popup at once.
        if (relationship == RELATIONSHIP.ME) {

            TopMenu.Instance.Menu.OpenPage("club", "inventory");
            UIManager.inst.IsPopupActive("LeaderBoardPopup");
            UIManager.inst.DespawnPopup("LeaderBoardPopup");
            return;
        } else {
            // A row whose club has an empty ID does nothing when clicked, and no loader is shown.
            if (clubData.ID != System.Guid.Empty) {
                LoaderPopup.Show();
                // The loader stays up until this callback runs; on success the popup is built from the
                // ownClub and opponentClub parts of the response, otherwise the loader is hidden and
                // no popup opens.
                NetworkController.Instance.GetClubComparisonInfo(Singleton<UserManager>.Instance.ClubData.ID, clubData.ID, (bool success, JObject data) => {
                    Debug.Log(data);
                    if (!success) {
                        LoaderPopup.Hide();
                        return;
                    }
                    // The player's club is read from the ownClub part of the response and this
                    // row's club from opponentClub, in that order.
                    var owner = NetworkResponseHelper.GetData<ClubCompareData>(NetworkKeys.ownClub, data);
                    var opponent = NetworkResponseHelper.GetData<ClubCompareData>(NetworkKeys.opponentClub, data);

                    LoaderPopup.Hide();
                    var comparePopup = UIManager.inst.SpawnPopup("ClubComparePopup").GetComponent<ClubComparePopup>();
                    // The popup receives the viewed club's ID along with both compare records.
                    comparePopup.SetPopUpData(owner, opponent, clubData.ID);
                });
            }
        }
    }

    public void SetData(ClubData club, ClubEmblemData clubEmblem, int leagueLevel, RANKINGCHANGED rankChange, RELATIONSHIP relationship, long clubFame, int currentRank) {
       this.clubData = club;

        // currentRank is passed as the ranking; the int widens to long.
        setBaseData(currentRank, clubFame, club.Name, club.ManagerName, leagueLevel);

        // Set Club emblem pattern
        emblem.SetEmblemPattern(clubEmblem);

        this.relationship = relationship;
        // Each case sets all five visual properties, so a row restyled for another relationship
        // keeps nothing from its earlier style.
        switch (relationship) {
            case RELATIONSHIP.ME:
                frame.gameObject.SetActive(true);
                highlightBGImage.gameObject.SetActive(true);
                baseBGImage.color = meColor;
                friendIconImage.gameObject.SetActive(false);
                teamNameText.color = meColorText;
                break;
            case RELATIONSHIP.MY_FRIEND:
                frame.gameObject.SetActive(false);
                highlightBGImage.gameObject.SetActive(false);
                baseBGImage.color = defaultColor;
                friendIconImage.gameObject.SetActive(true);
                teamNameText.color = friendColorText;
                break;
            case RELATIONSHIP.OTHER:
                frame.gameObject.SetActive(false);
                highlightBGImage.gameObject.SetActive(false);
                baseBGImage.color = defaultColor;
                friendIconImage.gameObject.SetActive(false);
                teamNameText.color = defaultColorText;
                break;
        }

        // As with the relationship switch, every case sets all three arrows, so only one is ever
        // left visible.
        switch (rankChange) {
            case RANKINGCHANGED.STAY:
                rankUpImage.gameObject.SetActive(false);
                rankStayImage.gameObject.SetActive(true);
                rankDownImage.gameObject.SetActive(false);
                break;
            case RANKINGCHANGED.DOWN:
                rankUpImage.gameObject.SetActive(false);
                rankStayImage.gameObject.SetActive(false);
                rankDownImage.gameObject.SetActive(true);
                break;
            case RANKINGCHANGED.UP:
                rankUpImage.gameObject.SetActive(true);
                rankStayImage.gameObject.SetActive(false);
                rankDownImage.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Toggles only the content child, so the node itself keeps its own active state.
    /// </summary>
    public void SetContentActive(bool isActive) {
        content.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Ranks 1 to 100 are shown as plain numbers: rank 2 becomes "2" with the top-three color, and
    /// rank 57 becomes "57" with the normal color. Rank 0, a negative rank or anything above 100
    /// hides the number and shows the fame badge instead.
    /// </summary>
    private void setBaseData(long ranking, long clubFame, string teamName, string managerName, int leagueLevel) {
        if (ranking <= 100 && ranking > 0) {
            rankingText.text = ranking.ToString();
            rankingText.gameObject.SetActive(true);
            clubFameBadge.gameObject.SetActive(false);

            if (ranking <= 3) {
                rankingImage.color = topThreeRankingColor;
            } else {
                rankingImage.color = normalTopRankingColor;
            }
        } else {
            // The badge is given both the fame value and the rank, even though the rank is out of
            // the numbered range here.
            clubFameBadge.SetClubFameBadge(clubFame, ranking);
            rankingText.gameObject.SetActive(false);
            clubFameBadge.gameObject.SetActive(true);
            rankingImage.color = normalTopRankingColor;

        }

        // The fame value and the other texts below are written in both branches.
        clubFameText.text = clubFame.ToString();
        
        teamNameText.text = teamName;
        
        managerNameText.text = managerName;
        
        leagueLevelText.text = leagueLevel.ToString();
    }
}
