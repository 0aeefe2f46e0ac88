/*
 * Fills the report's overview page. It shows a header with the season day or date, both clubs'
 * scores and overs, and a result line giving the winning margin. It also builds a row of
 * achievement-progress nodes for the player's club and shows income when there is a reward. The
 * nodes are instantiated into a grid whose cell size is recomputed every frame from the content
 * height, keeping the aspect ratio fixed in Start. The content is either pinned just under a
 * maximum width and centred, or widened to fit all nodes and left-aligned. PopulateData clears old
 * nodes itself before adding new ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using TMPro;

public class MatchReportOverview : MonoBehaviour {
    [Header( "Header" )]
    [SerializeField] private TextMeshProUGUI season_Text;
    [SerializeField] private TextMeshProUGUI date_Text;
    [SerializeField] private TextMeshProUGUI result_Text;

    [Header( "Home" )]
    [SerializeField] private TextMeshProUGUI clubName_Home_Text;
    [SerializeField] private TextMeshProUGUI score_Home_Text;
    [SerializeField] private TextMeshProUGUI ov_Home_Text;
    [SerializeField] private SetEmblemTemplate emblem_Home;

    [Header( "Away" )]
    [SerializeField] private TextMeshProUGUI clubName_Away_Text;
    [SerializeField] private TextMeshProUGUI score_Away_Text;
    [SerializeField] private TextMeshProUGUI ov_Away_Text;
    [SerializeField] private SetEmblemTemplate emblem_Away;

    [Header("Income")]
    [SerializeField] private TextMeshProUGUI incomeText;
    [SerializeField] private TextMeshProUGUI tokenText;
    [SerializeField] private TextMeshProUGUI moneyText;
    [SerializeField] private TextMeshProUGUI healthText;
    [SerializeField] private TextMeshProUGUI moraleText;
    [SerializeField] private TextMeshProUGUI restText;
    [SerializeField] private RectTransform tokenIcon;
    [SerializeField] private RectTransform moneyIcon;
    [SerializeField] private RectTransform healthIcon;
    [SerializeField] private RectTransform moraleIcon;
    [SerializeField] private RectTransform restIcon;

    [Header("NodeContents")]
    [SerializeField] private RectTransform content;
    [SerializeField] private GridLayoutGroup gridlayout;
    /// <summary>
    /// Any inspector value is overwritten in Start.
    /// </summary>
    [SerializeField] private float node_ratio;
    [SerializeField] private float node_width;
    [SerializeField] private float node_height;
    /// <summary>
    /// Below this required width the content is held at this width minus one and the nodes are
    /// centred.
    /// </summary>
    [SerializeField] private float maxWidthNodeContent = 1925f;
    [SerializeField] private ShowLRShadowScroll showLRShadowScroll;

    [Header("Nodes")]
    [SerializeField] private List<ReportStickerPregressNode> reportStickerPregressNodes;
    [SerializeField] private TMPro.TextMeshProUGUI noAchievementText;

    [Header("InstanceNode")]
    [SerializeField] private ReportStickerPregressNode reportStickerPregressNode;

    [Header("EndBar")]
    [SerializeField] private RectTransform endBar;
    [SerializeField] private RectTransform endBarTextGroup;

    [SerializeField] private Button facebookShareButton;

    void Start() {
        // The ratio uses the grid's cell size with floors of 300 by 350, e.g. a 200×200 cell gives
        // 300/350 ≈ 0.857, while 320×400 gives 0.8.
        float cell_width = Math.Max(300f, gridlayout.cellSize.x);
        float cell_height = Math.Max(350f, gridlayout.cellSize.y);
        node_ratio = cell_width / cell_height;
        facebookShareButton.onClick.AddListener(OnFacebookShareButtonClicked);
    }

    public void PopulateData(MatchData data, MatchReportData matchReportData, MatchReward matchReward) {
        bool isCupMatch = data.LeagueType == CompetitiveType.Cup;
        // Both labels are hidden first and then re-shown by whichever branch applies.
        season_Text.gameObject.SetActive(false);
        date_Text.gameObject.SetActive(false);
        if(!isCupMatch) {
            season_Text.gameObject.SetActive(true); date_Text.gameObject.SetActive(true);
            SetSeason(matchReportData.SeasonDay);
            SetDate(data.Time);
        } else {
            // Cup matches have no season day. The season label shows the match's date, and the date
            // label stays hidden.
            season_Text.gameObject.SetActive(true);
            date_Text.gameObject.SetActive(false);
            SetDate(data.Time);
            season_Text.text = date_Text.text;
        }

        SetHome(
            matchReportData.homeTeam.Club.Emblems[matchReportData.homeTeam.Club.ActiveEmblemID],
            matchReportData.homeTeam.Club.Name,
            matchReportData.homeStats.Runs,
            matchReportData.homeStats.WicketsLost,
            matchReportData.homeStats.playTime
        );
        SetAway(
            matchReportData.awayTeam.Club.Emblems[matchReportData.awayTeam.Club.ActiveEmblemID],
            matchReportData.awayTeam.Club.Name,
            matchReportData.awayStats.Runs,
            matchReportData.awayStats.WicketsLost,
            matchReportData.awayStats.playTime
        );

        // Result
        var homeBatFirst = matchReportData.homeBatFirst;
        var isHomeWon = matchReportData.IsHomeWon;
        // True when the team that batted first won, either home batting first and winning or away
        // batting first and home losing; the chasing side's win is reported by wickets instead.
        var wonByRuns = homeBatFirst == isHomeWon;
        var key = wonByRuns ? LocalizationKeys.Match.won_by_runs : LocalizationKeys.Match.won_by_wickets;
        var value = wonByRuns ? matchReportData.WonByRuns : matchReportData.WonByWickets;
        var resultText = string.Format(
              LocalizationManager.Instance.GetText(key),
              matchReportData.WinningTeam.Club.Name,
              value
          );
        if(!wonByRuns) {
            var curTimeLine = matchReportData.WinningTeam.Club.ID == matchReportData.homeTeam.Club.ID
                ? matchReportData.homeStats.playTime
                : matchReportData.awayStats.playTime;
            // Balls left come from the winner's timeline, e.g. Over 17 and Ball 2 give (19 − 17) ×
            // 6 + (6 − 2) = 16.
            var leftOvers = 19 - curTimeLine.Over;
            var leftBalls = 6 - curTimeLine.Ball;
            var totalLeftBalls = leftOvers * 6 + leftBalls;
            resultText += " (" + string.Format(LocalizationManager.Instance.GetText(LocalizationKeys.Match.balls_left), totalLeftBalls) + ")";
        }

        SetResult(resultText);

        // Clear all sticker nodes before adding the achievement progress
        ClearAllStickerNode();
        // Uses the progress list of whichever side is the user's club: home if its ID matches,
        // otherwise away.
        List<ReportAchievement> listReportAchievement = matchReportData.homeTeam.Club.ID == Singleton<UserManager>.Instance.ClubData.ID
            ? matchReportData.HomeAchievementProgress 
            : matchReportData.AwayAchievementProgress;

        for (var i = 0; i < listReportAchievement.Count; i++) {
            var reportAch = listReportAchievement[i];
            // Looks up the achievement's metadata by ID to get its name and target.
            var metaAchievement = Singleton<DataManager>.Instance.Achievements.Find(item => item.ID == reportAch.AchievementID);

            var currentValue = reportAch.Progress;
            var targetValue = metaAchievement.Target;
            // The gain made during this match, e.g. BeforeMatch 3 and Progress 5 give 2.
            var nodeToAddValue = reportAch.Progress - reportAch.BeforeMatch;

            CreateStickerNode(
                metaAchievement.ID,
                metaAchievement.Name,
                currentValue,
                targetValue,
                nodeToAddValue
            );
        }

        var isPlayerWinningTeam = matchReward != null;
        noAchievementText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.match_report_no_achievement);
        // Without a reward, the no-achievement message shows and the income group is hidden; with
        // one, the reverse.
        noAchievementText.gameObject.SetActive(!isPlayerWinningTeam);
        endBarTextGroup.gameObject.SetActive(isPlayerWinningTeam);
        if(isPlayerWinningTeam) {
            SetIncome(
                matchReward.Tokens,
                matchReward.Money,
                matchReward.HealthPack,
                matchReward.MoralePack,
                matchReward.RestPack
            );
        }
    }

    public void SetStartValue() {
    }

    public void CreateStickerNode(int achievementId, string achievementName, int current_progress_value, int target_progress_value, int addValue) {
        // Parented to the grid content so the layout group positions it.
        var instance = Instantiate(reportStickerPregressNode, content);
        instance.SetAchievementNodeData(achievementId, achievementName, current_progress_value, target_progress_value, addValue);
        reportStickerPregressNodes.Add(instance);
        // Width is recomputed after every node, so the centred or left-aligned choice follows the
        // current count.
        UpdateContent();
    }

    public void ClearAllStickerNode() {
        // Destroy takes effect at the end of the frame, but the list is emptied at once so the
        // next width calculation counts zero nodes.
        reportStickerPregressNodes.ForEach(child => Destroy(child.gameObject));
        reportStickerPregressNodes.Clear();
        content.sizeDelta = new Vector2(0, 0);
    }

    private void Update() {
        // Recomputed each frame so the cells follow any change in content height.
        UpdateContent();
    }

    void UpdateGridLayout() {
        // The node height is clamped to 280–350, e.g. a content height of 300 keeps 300, 500 gives
        // 350 and 200 gives 280; the width follows from the ratio.
        if (content.rect.height > 350) {
            node_height = 350;
        } else if (content.rect.height > 280) {
            node_height = content.rect.height;
        } else {
            node_height = 280;
        }
        node_width = node_height * node_ratio;
        gridlayout.cellSize = new Vector2(node_width, node_height);
    }

    void UpdateContent() {
        UpdateGridLayout();
        // Required width is cell width × node count plus horizontal padding, e.g. 240 × 5 + 20 +
        // 20 = 1240, which is under 1925, so content becomes 1924 wide and centred.
        var width_padding = gridlayout.cellSize.x * reportStickerPregressNodes.Count + gridlayout.padding.left + gridlayout.padding.right;

        if (width_padding < maxWidthNodeContent) {
            content.sizeDelta = new Vector2(maxWidthNodeContent - 1, 0);
            gridlayout.childAlignment = TextAnchor.UpperCenter;
        } else {
            content.sizeDelta = new Vector2(width_padding, 0);
            gridlayout.childAlignment = TextAnchor.UpperLeft;
        }
        // The shadow state is refreshed after the content width changes.
        showLRShadowScroll.SetShowShadow();
    }

    #region SET
    private void SetHome(ClubEmblemData clubEmblemData, string clubName, int score, int playerout, MatchTimeLine playTime) {
        if(clubEmblemData != null)
            emblem_Home.SetEmblemPattern(clubEmblemData);
        clubName_Home_Text.text = clubName;
        score_Home_Text.text = string.Format("{0}/{1}", score, playerout);
        // A timeline at Over 19 and Ball 6 is shown as 20 overs; any other value shows its Over
        // field unchanged.
        var oversPlayed = playTime.Over == 19 && playTime.Ball == 6 ? 20 : playTime.Over;
        ov_Home_Text.text = string.Format("({0} ov)", oversPlayed);
    }
    /// <summary>
    /// Same formatting as SetHome, applied to the away labels.
    /// </summary>
    private void SetAway(ClubEmblemData clubEmblemData, string clubName, int score, int playerout, MatchTimeLine playTime) {
        if(clubEmblemData != null)
            emblem_Away.SetEmblemPattern(clubEmblemData);
        clubName_Away_Text.text = clubName;
        score_Away_Text.text = string.Format("{0}/{1}", score, playerout);
        var oversPlayed = playTime.Over == 19 && playTime.Ball == 6 ? 20 : playTime.Over;
        ov_Away_Text.text = string.Format("({0} ov)", oversPlayed);
    }
    private void SetSeason(int season) {
        season_Text.text = string.Format("Season day: {0}", season);
    }
    private void SetDate(DateTime dateTime) {
        // Abbreviated day name in the current culture followed by month/day without leading zeros,
        // e.g. "Tue, 3/5".
        date_Text.text = string.Format("{0:ddd, M/d}", dateTime);
    }
    private void SetResult(string result) {
        result_Text.text = result;
    }
    private void SetIncome(int token, decimal money, int health, int morale, int rest) {
        // Each reward's icon and text appear only when its amount is above zero; the text is
        // written either way.
        tokenIcon.gameObject.SetActive(token > 0);
        tokenText.gameObject.SetActive(token > 0);
        tokenText.text = token.ToString();

        moneyIcon.gameObject.SetActive(money > 0);
        moneyText.gameObject.SetActive(money > 0);
        moneyText.text = money.FormatNumberToMillions();

        healthIcon.gameObject.SetActive(health > 0);
        healthText.gameObject.SetActive(health > 0);
        healthText.text = health.ToString();

        moraleIcon.gameObject.SetActive(morale > 0);
        moraleText.gameObject.SetActive(morale > 0);
        moraleText.text = morale.ToString();

        restIcon.gameObject.SetActive(rest > 0);
        restText.gameObject.SetActive(rest > 0);
        restText.text = rest.ToString();
    }
    #endregion

    #region Facebook share

    public void OnFacebookShareButtonClicked() {
        
    }

    #endregion
}
