/*
 * Displays a leaderboard as a scrolling list of pooled rows and highlights the local player's row.
 * It also keeps two pinned copies of that row, shown depending on whether the real row is scrolled
 * above or below the view. LoadData fills the rows from leaderboard data and records myRanking.
 * ScollBoard then measures the content, view and row heights and picks which pinned copy to show
 * from the current scroll value. An info panel fades in over the board through iTween, and
 * UpdateColor widens the info button toward the back button's width in step with the fade.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeaderBoardPopup : BasePopup
{
    [SerializeField]
    private LeaderBoradNode leaderBoardNode;
    [SerializeField]
    private LeaderBoradNode leaderBoardUpNode;
    [SerializeField]
    private LeaderBoradNode leaderBoardDownNode;
    [SerializeField]
    private GameObject leaderBoard;

    [Header("Info")]
    [SerializeField]
    private Image infoImage;
    [Header("Info")]
    [SerializeField]
    private Image infoButtonTextImage;
    [SerializeField]
    private TMPro.TextMeshProUGUI infoText;
    [SerializeField]
    private Button infoButton;
    [SerializeField]
    private Button backButton;
    [SerializeField]
    private RectTransform infoButtonRect;
    [SerializeField]
    private RectTransform backButtonRect;
    [SerializeField]
    private Color infoColor;
    [SerializeField]
    private Color infoTransparentColor;
    [SerializeField]
    private Scrollbar infoScrollbar;
    [SerializeField]
    private ScrollRect infoScrollRect;

    [Header("Calculate")]
    [SerializeField]
    private RectTransform content;
    [SerializeField]
    private RectTransform view;
    [SerializeField]
    private RectTransform nodeUp;
    [SerializeField]
    private RectTransform nodeDown;
    [SerializeField]
    private Scrollbar scrollBar;
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private float heightContent;
    [SerializeField]
    private float heightView;
    [SerializeField]
    private float heightNode;
    [SerializeField]
    private float contentPos;
    [SerializeField]
    private float usePos;
    /// <summary>
    /// Row pool. Rows are reused by index on later loads and never removed.
    /// </summary>
    [SerializeField]
    private List<LeaderBoradNode> leaderBoardNodes = new List<LeaderBoradNode>();
    [SerializeField]
    private int myRanking = 0;
    /// <summary>
    /// Number of rows the content height is sized for in OnEnable.
    /// </summary>
    [SerializeField]
    private int maxNode = 100;
    [SerializeField]
    private float space = 2;
    [SerializeField]
    private float width;
    [SerializeField]
    private VerticalLayoutGroup scollBoardVertiaclLayout;
    // Start is called before the first frame update
    void Start()
    {
        // Caches the info button's resting width, which UpdateColor grows from and OnEnable
        // restores.
        width = infoButtonRect.sizeDelta.x;
    }

    private void OnEnable()
    {
        infoText.text = LocalizationManager.Instance.GetText("info_leaderboard_content");

        scrollBar.value = 1;
        scrollRect.verticalNormalizedPosition = 1;
        space = scollBoardVertiaclLayout.spacing;
        content.gameObject.SetActive(false);
        // OnEnable runs before Start on the first activation, so width can still be zero here. On
        // later enables the button is put back to its cached width, since an info animation may
        // have widened it.
        if (width == 0f)
        {
            width = infoButtonRect.sizeDelta.x;
        }
        else
        {
            infoButtonRect.sizeDelta = new Vector2(width, infoButtonRect.sizeDelta.y);
        }

        infoButtonTextImage.gameObject.SetActive(true);
        infoImage.gameObject.SetActive(false);
        infoButton.gameObject.SetActive(true);
        backButton.gameObject.SetActive(false);
        leaderBoard.SetActive(true);
        // Content height is sized for maxNode rows plus padding. With rows 50 high, spacing 2 and
        // maxNode 100, that is 52 × 100 = 5200, plus top and bottom padding.
        content.sizeDelta = new Vector2(content.sizeDelta.x, (nodeUp.rect.height + scollBoardVertiaclLayout.spacing) * maxNode + scollBoardVertiaclLayout.padding.top + scollBoardVertiaclLayout.padding.bottom);
        content.gameObject.SetActive(true);
    }

    private void OnDisable()
    {         
        scrollBar.value = 1;
        scrollRect.verticalNormalizedPosition = 1;
    }

    public void Init()
    {
        heightContent = content.rect.height;
        heightNode = nodeUp.rect.height;
        heightView = view.rect.height;
    }

    public void LoadData(List<LeaderboardData> leaderboardData)
    {
        // The player's row is found by user ID, and its CurrentStanding becomes myRanking. A value
        // of 0 marks a player who is not on the board.
        LeaderboardData myData = leaderboardData.Find(l => l.UserID == UserManager.Instance.UserData.ID);
        myRanking = myData != null ? myData.CurrentStanding : 0;

        // When the player has no row of their own, both pinned rows show the player's own club,
        // manager level and fame, with no rank change.
        if (myData == null)
        {
            ClubEmblemData currentEmblem = ClubEmblemHelper.GetCurrentEmblem();            
            leaderBoardDownNode.SetData(UserManager.Instance.ClubData, currentEmblem, UserManager.Instance.UserData.Managerlevel, LeaderBoradNode.RANKINGCHANGED.STAY, LeaderBoradNode.RELATIONSHIP.ME, UserManager.Instance.ClubData.ClubFame, myRanking);
            leaderBoardUpNode.SetData(UserManager.Instance.ClubData, currentEmblem, UserManager.Instance.UserData.Managerlevel, LeaderBoradNode.RANKINGCHANGED.STAY, LeaderBoradNode.RELATIONSHIP.ME, UserManager.Instance.ClubData.ClubFame, myRanking);
        }

        int count = 0;
        leaderboardData.ForEach(l =>
        {
            ClubData clubData = new ClubData();
            
            clubData.ID = l.ClubID;
            clubData.Name = l.TeamName;
            clubData.ManagerName = l.ManagerName;
            clubData.WorldRanking = l.CurrentStanding;
            int rankingChanged = l.RankingState;
            int relationship = (int)LeaderBoradNode.RELATIONSHIP.OTHER;
            ClubEmblemData emblem = l.Emblem;

            // A row is made only when the pool has none at count, so a reload reuses the rows.
            if (leaderBoardNodes.Count <= count)
            {
                LeaderBoradNode node = Instantiate(leaderBoardNode, content.transform);
                leaderBoardNodes.Add(node);
            }

            // The player's row is recognised by standing rather than by ID. It is tagged ME and
            // copied into both pinned rows.
            if(myRanking == l.CurrentStanding)
            {
                relationship = (int)LeaderBoradNode.RELATIONSHIP.ME;
                leaderBoardUpNode.SetData(clubData, emblem, l.LeagueLevel, (LeaderBoradNode.RANKINGCHANGED)rankingChanged, LeaderBoradNode.RELATIONSHIP.ME, l.ClubFame, l.CurrentStanding);
                leaderBoardDownNode.SetData(clubData, emblem, l.LeagueLevel, (LeaderBoradNode.RANKINGCHANGED)rankingChanged, LeaderBoradNode.RELATIONSHIP.ME, l.ClubFame, l.CurrentStanding);
            }

            leaderBoardNodes[count].SetData(clubData, emblem, l.LeagueLevel, (LeaderBoradNode.RANKINGCHANGED)rankingChanged, (LeaderBoradNode.RELATIONSHIP)relationship, l.ClubFame, l.CurrentStanding);
           
            count++;
        });

        // ScollBoard calls Init, so heights are measured before the extra space below is added for
        // an unranked player.
        ScollBoard();
        // When the player has no row, the content grows by one row height plus two spacings.
        if (myRanking == 0)
            content.sizeDelta = new Vector2(content.sizeDelta.x, content.sizeDelta.y + heightNode + space*2);
    }
  
    /// <summary>
    /// Decides which pinned row to show. contentPos is how far the content is scrolled from the
    /// top, where scrollBar.value 1 means the top. usePos is (row height + spacing) × rank.
    /// </summary>
    public void ScollBoard()
    {
        Init();
        contentPos = (1 - scrollBar.value) * ((heightContent+space) - heightView); 
        usePos = ((heightNode+space) * myRanking);
        
        // Example: content 1000, space 2, view 400 and scroll value 0.5 give contentPos 0.5 × 602
        // = 301. With rows 50 high and rank 3, usePos is 156, and 156 − 50 = 106 < 301, so the row
        // is above the view and nodeUp shows.
        if (usePos - heightNode < contentPos && myRanking != 0)
        {
            nodeUp.gameObject.SetActive(true);
            nodeDown.gameObject.SetActive(false);
        }
        else if (usePos > contentPos + heightView || myRanking == 0)
        {
            // Reached when the row lies below the view's bottom edge, or when the player is
            // unranked.
            nodeUp.gameObject.SetActive(false);
            nodeDown.gameObject.SetActive(true);
        }
        else
        {
            // The row is inside the view, so neither pinned copy is shown.
            nodeUp.gameObject.SetActive(false);
            nodeDown.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Activates rows start through start+size and deactivates nearby rows on either side. Example:
    /// start 10 and size 5 visit indexes 5 to 19; indexes 10 to 15 are activated, while 5 to 9 and
    /// 16 to 19 are deactivated. endNumber is clamped to the last index, and the loop stops before
    /// it.
    /// </summary>
    public void AutoActive(int start, int size)
    {        
        int startNumber = start - size;
        if(startNumber < 0)
        {
            startNumber = 0;
        }
        int endNumber = start + size + size;
        if(endNumber >= leaderBoardNodes.Count)
        {
            endNumber = leaderBoardNodes.Count - 1;
        }

        for (int i = startNumber; i < endNumber; i++)
        {
            if (i >= start && i <= start+size)
            {
                leaderBoardNodes[i].gameObject.SetActive(true);
            }
            else
            {
                leaderBoardNodes[i].gameObject.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Fades the info panel in over 0.8 seconds. iTween finds UpdateColor and
    /// AnimEnd_OpenInfoLeaderBoard by their string names, so renaming either method breaks the
    /// animation. The board is hidden and the back button shown only when the fade ends.
    /// </summary>
    public void OpenInfoLeaderBoard()
    {
        infoButtonRect.sizeDelta = new Vector2(width, infoButtonRect.sizeDelta.y);
        infoScrollbar.value = 1;
        infoScrollRect.verticalNormalizedPosition = 1;
        infoImage.gameObject.SetActive(true);
        backButton.gameObject.SetActive(false);
        infoButtonTextImage.gameObject.SetActive(false);
        infoImage.color = infoTransparentColor;
        iTween.ValueTo(base.gameObject, iTween.Hash(
                    "from", infoTransparentColor,
                    "to", infoColor,
                    "time", 0.8f,
                    "easetype", "easeInCubic",
                    "onUpdate", "UpdateColor",
                    "oncomplete", "AnimEnd_OpenInfoLeaderBoard",
                    "oncompletetarget", base.gameObject
                ));
    }

    /// <summary>
    /// Reverses OpenInfoLeaderBoard. The board is shown at once, the panel fades out, and
    /// AnimEnd_BackToLeaderBoard then hides the panel and restores the info button.
    /// </summary>
    public void BackToLeaderBoard()
    {
        leaderBoard.SetActive(true);
        backButton.gameObject.SetActive(false);
        infoButtonTextImage.gameObject.SetActive(false);
        infoImage.color = infoColor;
        iTween.ValueTo(base.gameObject, iTween.Hash(
                    "from", infoColor,
                    "to", infoTransparentColor,
                    "time", 0.8f,
                    "easetype", "easeInCubic",
                    "onUpdate", "UpdateColor",
                    "oncomplete", "AnimEnd_BackToLeaderBoard",
                    "oncompletetarget", base.gameObject
                ));
    }

    private void AnimEnd_OpenInfoLeaderBoard()
    {
        leaderBoard.SetActive(false);
        backButton.gameObject.SetActive(true);
    }

    private void AnimEnd_BackToLeaderBoard()
    {
        infoImage.gameObject.SetActive(false);
        infoButton.gameObject.SetActive(true);
        infoButtonTextImage.gameObject.SetActive(true);
    }

    /// <summary>
    /// Drives the fade. The text alpha follows the panel's alpha, and the info button width moves
    /// from its resting width toward the back button's width. Example: width 100, back button 200
    /// and alpha 0.5 give 150.
    /// </summary>
    private void UpdateColor(Color newColor)
    {
        infoImage.color = newColor;
        infoText.color = new Color(1, 1, 1, newColor.a);
        float plusWidth = (backButtonRect.sizeDelta.x - width)  * newColor.a;
        infoButtonRect.sizeDelta = new Vector2(width + plusWidth, infoButtonRect.sizeDelta.y);
    }
}
