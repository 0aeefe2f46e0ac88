/*
 * Shows one batter's row on a scoreboard. SetData fills the name, quality stars, runs, balls,
 * fours and sixes and resets colours to normal. A SetStatus method then marks the batter as not
 * playing, not out, or out in a given way. The not-play and not-out methods show the single status
 * line and recolour the row. The wicket methods show one or two rich-text lines built by the
 * GetStyleString helpers and leave the colours as they were.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScoreboardPlayerNode : ScoreboardNode
{
    //set text
    [SerializeField]
    private TextMeshProUGUI playernameText;
    [SerializeField]
    private QualityStarGroup qualityStarGroup;
    [SerializeField]
    private TextMeshProUGUI runsText;
    [SerializeField]
    private TextMeshProUGUI ballsText;
    [SerializeField]
    private TextMeshProUGUI ball4sText;
    [SerializeField]
    private TextMeshProUGUI ball6sText;
    [SerializeField]
    private TextMeshProUGUI statusText;
    [SerializeField]
    private TextMeshProUGUI status1Text;
    [SerializeField]
    private TextMeshProUGUI status2Text;

    //set color
    [Header("Colors")]
    [SerializeField]
    private Image background;
    [SerializeField]
    private Color colorBgNormal;
    [SerializeField]
    private Color colorBgNotOut;
    [SerializeField]
    private Color colorBgNotPlay;
    [SerializeField]
    private Color colorTextNormal;
    [SerializeField]
    private Color colorTextNotOut;
    [SerializeField]
    private Color colorTextNotPlay;

    [Header("TextColor")]
    private string colorFontTag_blue = "<color=#1784F3FF>";
    private string colorFontTag_red = "<color=#DB341AFF>";
    private string colorFontTag_darkblack = "<color=#4D4D4DFF>";

    /// <summary>
    /// Writable from other classes but readable only inside this one.
    /// </summary>
    public STATUS status { private get; set; }
    public WICKETDOWNCASE wicketdowncase { private get; set; }

    public enum STATUS
    {
        WICKETDOWN, NOT_OUT, NOT_PLAY
    }

    public enum WICKETDOWNCASE
    {
        NONE, BOWLED_OUT, BOWLER, CATCH_OUT, RUN_OUT, LEG_BEFORE_WICKET, STUMPED_OUT
    }

    #region SET_STATUS

    public void SetData(string firstName, string lastName, int CA, int runs, int balls, int ball4s, int ball6s)
    {
        scoreType = SCORETYPE.PLAYER;

        // Passes a limit of 12 for the batter's own name, against 30 for the names in dismissal
        // lines.
        playernameText.text = PlayerUtils.FormatName(firstName, lastName, 12);
        qualityStarGroup.SetQuality(CA);
        runsText.text = runs.ToString();
        ballsText.text = balls.ToString();
        ball4sText.text = ball4s.ToString();
        ball6sText.text = ball6s.ToString();

        SetFontColor(colorTextNormal);
        SetBackgroundColor(colorBgNormal);
    }

    public void SetStatus_NotPlay()
    {
        // Set to normal here, then overwritten by SetBackgroundColor below, so the row ends in the
        // not-play colour.
        background.color = colorBgNormal;
        status = STATUS.NOT_PLAY;
        wicketdowncase = WICKETDOWNCASE.NONE;
        statusText.text = "not play";
        SetActiveStatusText(true, false, false);

        SetFontColor(colorTextNotPlay);
        SetBackgroundColor(colorBgNotPlay);
    }

    public void SetStatus_NotOut()
    {
        background.color = colorBgNormal;
        status = STATUS.NOT_OUT;
        wicketdowncase = WICKETDOWNCASE.NONE;
        statusText.text = "not out";
        SetActiveStatusText(true, false, false);

        SetFontColor(colorTextNotOut);
        SetBackgroundColor(colorBgNotOut);
    }

    public void SetStatus_WicketDown_BowledOut(string firstName_bowler, string lastName_bowler)
    {
        status = STATUS.WICKETDOWN;
        wicketdowncase = WICKETDOWNCASE.BOWLED_OUT;
        // Only status2Text is shown, and the row keeps whatever colours SetData or an earlier
        // status call applied.
        SetActiveStatusText(false, false, true);

        status2Text.text = GetStyleString_bowled(PlayerUtils.FormatName(firstName_bowler, lastName_bowler, 30));
    }

    /// <summary>
    /// Renders exactly like SetStatus_WicketDown_BowledOut; only the stored wicketdowncase differs.
    /// </summary>
    public void SetStatus_WicketDown_Bowler(string firstName_bowler, string lastName_bowler)
    {
        status = STATUS.WICKETDOWN;
        wicketdowncase = WICKETDOWNCASE.BOWLER;
        SetActiveStatusText(false, false, true);

        status2Text.text = GetStyleString_bowled(PlayerUtils.FormatName(firstName_bowler, lastName_bowler, 30));
    }

    public void SetStatus_WicketDown_CatchOut(string firstName_catcher, string lastName_catcher, string firstName_bowler, string lastName_bowler)
    {
        status = STATUS.WICKETDOWN;
        wicketdowncase = WICKETDOWNCASE.CATCH_OUT;
        // A catch uses both lines: the catcher on the first, prefixed c, and the bowler on the
        // second, prefixed b.
        SetActiveStatusText(false, true, true);

        status1Text.text = GetStyleString_catchout(PlayerUtils.FormatName(firstName_catcher, lastName_catcher, 30));
        status2Text.text = GetStyleString_bowled(PlayerUtils.FormatName(firstName_bowler, lastName_bowler, 30));
    }

    public void SetStatus_WicketDown_RunOut(string firstName, string lastName)
    {
        status = STATUS.WICKETDOWN;
        wicketdowncase = WICKETDOWNCASE.RUN_OUT;
        // A run out names a single player in brackets on the first line and shows no bowler line.
        SetActiveStatusText(false, true, false);

        status1Text.text = GetStyleString_runout(PlayerUtils.FormatName(firstName, lastName, 30));
    }

    public void SetStatus_WicketDown_LegBeforeWicket(string firstName_bowler, string lastName_bowler)
    {
        status = STATUS.WICKETDOWN;
        wicketdowncase = WICKETDOWNCASE.LEG_BEFORE_WICKET;
        SetActiveStatusText(false, true, true);

        // The lbw line carries no name; the bowler goes on the second line.
        status1Text.text = GetStyleString_lbw();
        status2Text.text = GetStyleString_bowled(PlayerUtils.FormatName(firstName_bowler, lastName_bowler, 30));
    }

    public void SetStatus_WicketDown_StumpedOut(string firstName_wicketKeeper, string lastName_wicketKeeper, string firstName_bowler, string lastName_bowler)
    {
        status = STATUS.WICKETDOWN;
        wicketdowncase = WICKETDOWNCASE.STUMPED_OUT;

        SetActiveStatusText(false, true, true);
        status1Text.text = GetStyleString_stumpedout(PlayerUtils.FormatName(firstName_wicketKeeper, lastName_wicketKeeper, 30));
        status2Text.text = GetStyleString_bowled(PlayerUtils.FormatName(firstName_bowler, lastName_bowler, 30));
    }

    /// <summary>
    /// Every call sets all three lines, so a new status hides any line left visible by the previous
    /// one.
    /// </summary>
    private void SetActiveStatusText(bool isShowStatusText, bool isShowStatus1Text, bool isShowStatus2Text)
    {
        statusText.gameObject.SetActive(isShowStatusText);
        status1Text.gameObject.SetActive(isShowStatus1Text);
        status2Text.gameObject.SetActive(isShowStatus2Text);
    }
    #endregion

    #region SET_COLOR
    /// <summary>
    /// status1Text and status2Text are not recoloured here; their colours come from the rich-text
    /// tags.
    /// </summary>
    private void SetFontColor(Color color)
    {
        runsText.color = color;
        ballsText.color = color;
        ball4sText.color = color;
        ball6sText.color = color;
        statusText.color = color;
    }

    private void SetBackgroundColor(Color color)
    {
        background.color = color;
    }
    #endregion

    #region GET_STYLESTRING
    /// <summary>
    /// Colour tags are never closed, so each tag colours the text from that point until the next
    /// tag takes over.
    /// </summary>
    private string GetStyleString_bowled(string name)
    {
        return string.Format("{0}b {1}<b>{2}</b>", colorFontTag_blue, colorFontTag_darkblack, name);
    }
    private string GetStyleString_catchout(string name)
    {
        return string.Format("{0}c {1}<b>{2}</b>", colorFontTag_red, colorFontTag_darkblack, name);
    }
    private string GetStyleString_lbw()
    {
        return string.Format("{0}lbw", colorFontTag_red);
    }
    private string GetStyleString_runout(string name)
    {
        // Run out differs from the other styles by wrapping the name in brackets inside the bold
        // tag.
        return string.Format("{0}run out {1}<b>({2})</b>", colorFontTag_red, colorFontTag_darkblack, name);
    }
    private string GetStyleString_stumpedout(string name)
    {
        return string.Format("{0}st {1}<b>{2}</b>", colorFontTag_red, colorFontTag_darkblack, name);
    }
    #endregion
}
