/*
 * Drives a cricket match highlight screen: a header with each team's runs, wickets and overs, an
 * optional super-over score, and tabs for the first inning, second inning and super over.
 * Switching between the inning tabs swaps the shown data through ShowDataForInning. It also
 * remembers each inning's scroll position, so returning to a tab lands where the user left it.
 * OnEnable resets both remembered positions to the top, and OnDisable puts the tabs back on the
 * first inning.
 */
using UnityEngine;
using UnityEngine.UI;


public class HilightsReportContent : BaseMatchHilightContent
{
    #region Header
    [SerializeField]
    private Text homeTeamNameText;
    [SerializeField]
    private Text homeRunText;
    [SerializeField]
    private Text homeWicketOutText;
    [SerializeField]
    private Text homeOverText;
    [SerializeField]
    private RectTransform homeSuperOverTextGroup;
    [SerializeField]
    private Text homeSuperOverScoreText;
    [SerializeField]
    private Text homeSuperOverBatsmenOutText;

    [SerializeField]
    private Text awayTeamNameText;
    [SerializeField]
    private Text awayRunText;
    [SerializeField]
    private Text awayWicketOutText;
    [SerializeField]
    private Text awayOverText;
    [SerializeField]
    private RectTransform awaySuperOverTextGroup;
    [SerializeField]
    private Text awaySuperOverScoreText;
    [SerializeField]
    private Text awaySuperOverBatsmenOutText;

    [SerializeField]
    private Text resultText;

    [SerializeField]
    private Text statusText;
    [SerializeField]
    private Text headerText;

    [SerializeField]
    private Color disableFontColor;
    [SerializeField]
    private Color enableFontColor;
    [SerializeField]
    private Text startMatchNode;
    #endregion

    [SerializeField]
    private ScrollRect tableScrollRect;
    /// <summary>
    /// Saved scroll positions per inning. In a Unity ScrollRect, 1 is the top.
    /// </summary>
    private float verticalNormalizedPosInning1;
    private float verticalNormalizedPosInning2;

    private int displayedInning; //0 - unset, 1 - Inn1, 2 - Inn2

    #region Unity Functions
    /// <summary>
    /// Selects inning 1 before the listeners are attached, so setting the first toggle here does
    /// not run the switch logic.
    /// </summary>
    private void Start()
    {
        firstInningToggle.isOn = true;
        SetTabContentStatus();
        ShowDataForInning(1);
        displayedInning = 1;

        firstInningToggle.onValueChanged.AddListener((value) =>
        {
            // Toggles also fire on deselection. Only the newly selected toggle acts, and
            // reselecting the shown inning does nothing.
            if (!value || displayedInning == 1)
                return;

            // Saves the position of the inning being left before its data is replaced.
            verticalNormalizedPosInning2 = tableScrollRect.verticalNormalizedPosition;

            ShowDataForInning(1);
            displayedInning = 1;

            // The start-of-match row is only shown for inning 1.
            startMatchNode.gameObject.SetActive(true);

            // Rebuilds the layout immediately so the content has the new inning's size before the
            // saved normalized position is applied. Otherwise the position would map onto the old
            // size.
            LayoutRebuilder.ForceRebuildLayoutImmediate(tableScrollRect.GetComponent<RectTransform>());
            tableScrollRect.verticalNormalizedPosition = verticalNormalizedPosInning1;
        });

        secondInningToggle.onValueChanged.AddListener((value) =>
        {
            if(!value || displayedInning == 2)
                return;

            verticalNormalizedPosInning1 = tableScrollRect.verticalNormalizedPosition;

            ShowDataForInning(2);
            displayedInning = 2;

            startMatchNode.gameObject.SetActive(false);

            LayoutRebuilder.ForceRebuildLayoutImmediate(tableScrollRect.GetComponent<RectTransform>());
            tableScrollRect.verticalNormalizedPosition = verticalNormalizedPosInning2;
        });

    }

    private void OnEnable()
    {
        ResetTableVerticalNormalizedPosition();
    }
    #endregion

    public void ResetTableVerticalNormalizedPosition()
    {
        verticalNormalizedPosInning1 = 1f;
        verticalNormalizedPosInning2 = 1f;
        tableScrollRect.verticalNormalizedPosition = 1f;
    }

    public void ScrollToTop()
    {
        tableScrollRect.verticalNormalizedPosition = 1;
    }

    #region Show
    public void SetStartMatchNodeText(string text)
    {
        startMatchNode.text = text.ToString();
    }

    public void SetTabContentStatus()
    {
        SetToggleState(firstInningToggle);
        SetToggleState(secondInningToggle);
        SetToggleState(superOverToggle);
    }

    /// <summary>
    /// Colors every Text under the toggle, including nested ones, with the enabled or disabled
    /// color.
    /// </summary>
    private void SetToggleState(Toggle contentToggle)
    {
        Text[] toggleChildTexts = contentToggle.GetComponentsInChildren<Text>();

        foreach (Text text in toggleChildTexts)
        {
            if (contentToggle.isOn)
            {
                text.color = enableFontColor;
            }
            else
            {
                text.color = disableFontColor;
            }
        }
    }

    /// <summary>
    /// True only for an inning that used its full 20 overs: the last ball of the 20th over (19.6),
    /// fewer than 10 wickets, and in inning 2 the batting side still behind. For example, inning 2
    /// at 19.6 with 150 against 160 gives true; with 161 the chase is won and the result is false.
    /// </summary>
    private bool FullInningPlayed(int runs, int opponentRuns, int wicketOut, int over, int ball, int inning)
    {
        return over == 19 && ball == 6 &&
               wicketOut < 10 &&
               (inning == 1 || (inning == 2 && runs < opponentRuns));
    }

    public void SetHomeTeamHeader(string name, int run, int opponentRuns, int wicketOut, int over, int ball, int inning)
    {
        homeTeamNameText.text = name;
        homeRunText.text = run.ToString();
        homeWicketOutText.text = wicketOut.ToString();

        // A full inning reads (20 ov); anything else shows over.ball, so over 12 and ball 3 give
        // (12.3 ov).
        if (FullInningPlayed(run, opponentRuns, wicketOut, over, ball, inning))
            homeOverText.text = "(20 ov)";
        else
            homeOverText.text = string.Format("({0}.{1} ov)", over, ball);
    }

    public void SetAwayTeamHeader(string name, int run, int opponentRuns, int wicketOut, int over, int ball, int inning)
    {
        awayTeamNameText.text = name;
        awayRunText.text = run.ToString();
        awayWicketOutText.text = wicketOut.ToString();

        if (FullInningPlayed(run, opponentRuns, wicketOut, over, ball, inning))
            awayOverText.text = "(20 ov)";
        else
            awayOverText.text = string.Format("({0}.{1} ov)", over, ball);
    }

    public void SetScore(int homeScore, int awayScore)
    {
        resultText.text = homeScore + "-" + awayScore;
    }

    /// <summary>
    /// Shows or hides the super-over tab and both super-over score groups together.
    /// </summary>
    public void SetSuperOverEnabled(bool IsSuperOverExist)
    {
        superOverToggle.gameObject.SetActive(IsSuperOverExist);

        homeSuperOverTextGroup.gameObject.SetActive(IsSuperOverExist);
        awaySuperOverTextGroup.gameObject.SetActive(IsSuperOverExist);
    }

    /// <summary>
    /// Enables the super-over elements before filling them, so callers need not call
    /// SetSuperOverEnabled first.
    /// </summary>
    public void SetSuperOverData(int homeScore, int homeBatmenOut, int awayScore, int awayBatmenOut)
    {
        SetSuperOverEnabled(true);

        homeSuperOverScoreText.text = homeScore.ToString();
        homeSuperOverBatsmenOutText.text = homeBatmenOut.ToString();

        awaySuperOverScoreText.text = awayScore.ToString();
        awaySuperOverBatsmenOutText.text = awayBatmenOut.ToString();
    }

    public void SetHeaderData(string competitiveTypeName, CompetitiveType type, string resultText)
    {
        headerText.text = competitiveTypeName.ToUpper();
        headerText.color = type.GetCompetitiveColor();
        statusText.text = resultText;
    }

    /// <summary>
    /// Setting isOn raises onValueChanged. If inning 2 was showing, the first toggle's listener
    /// switches back to inning 1 and saves inning 2's position, and OnEnable later resets both
    /// positions to the top.
    /// </summary>
    private void OnDisable()
    {
        firstInningToggle.isOn = true;
        secondInningToggle.isOn = false;
        superOverToggle.isOn = false;
    }
    #endregion
}
