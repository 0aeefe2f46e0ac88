/*
 * Fills a wicket highlight row. SetData writes the dismissed player's name, and one
 * SetStatus_WicketDown_ method per dismissal kind sets status to WICKETDOWN, sets the matching
 * WICKETDOWNCASE and writes one or two rich-text lines. Each line is built from TextMeshPro color
 * tags, so the dismissal marker is coloured and the name that follows is dark and bold.
 * SetActiveStatusText picks which of the three text objects are visible, and none of these methods
 * shows statusText. SetData and a SetStatus method are separate calls, so both are needed for a
 * complete row.
 */
using UnityEngine;
using TMPro;

public class HighlightWicketDownEventNode : HighlightEventNode
{
    [SerializeField]
    private TextMeshProUGUI nameText;

    [SerializeField]
    private TextMeshProUGUI statusText;

    [SerializeField]
    private TextMeshProUGUI status1Text;

    [SerializeField]
    private TextMeshProUGUI status2Text;

    /// <summary>
    /// Opening TextMeshPro color tags that are never closed, so each one stays in force until the
    /// next color tag in the same string.
    /// </summary>
    [Header("TextColor")]
    private string colorFontTag_blue = "<color=#1784F3FF>";
    private string colorFontTag_red = "<color=#DB341AFF>";
    private string colorFontTag_darkblack = "<color=#4D4D4DFF>";

    public void SetData(string firstName, string lastName)
    {
        nameText.text = PlayerUtils.FormatName(firstName, lastName);
    }

    public void SetStatus_WicketDown_BowledOut(string firstName_bowler, string lastName_bowler) 
    {
        this.status = STATUS.WICKETDOWN;
        this.wicketdowncase = WICKETDOWNCASE.BOWLED_OUT;

        SetActiveStatusText(false, true, false);
        status1Text.text = colorFontTag_blue + "b " + colorFontTag_darkblack + "<b>" + PlayerUtils.FormatName(firstName_bowler, lastName_bowler + "</b>");
    }

    public void SetStatus_WicketDown_Bowler(string firstName_bowler, string lastName_bowler)
    {
        this.status = STATUS.WICKETDOWN;
        this.wicketdowncase = WICKETDOWNCASE.BOWLER;

        SetActiveStatusText(false, true, false);
        status1Text.text = PlayerUtils.FormatName(firstName_bowler, lastName_bowler);
        status1Text.text = GetStyleString_bowled(PlayerUtils.FormatName(firstName_bowler, lastName_bowler));
    }

    public void SetStatus_WicketDown_CatchOut(string firstName_catcher, string lastName_catcher, string firstName_bowler, string lastName_bowler)
    {
        this.status = STATUS.WICKETDOWN;
        this.wicketdowncase = WICKETDOWNCASE.CATCH_OUT;

        // Catches and stumpings use two lines: the fielder or keeper on status1Text and the bowler
        // on status2Text.
        SetActiveStatusText(false, true, true);
        status1Text.text = GetStyleString_catchout(PlayerUtils.FormatName(firstName_catcher, lastName_catcher));
        status2Text.text = GetStyleString_bowled(PlayerUtils.FormatName(firstName_bowler, lastName_bowler));
    }

    public void SetStatus_WicketDown_RunOut(string firstName, string lastName)
    {
        this.status = STATUS.WICKETDOWN;
        this.wicketdowncase = WICKETDOWNCASE.RUN_OUT;

        SetActiveStatusText(false, true, false);
        status1Text.text = GetStyleString_runout(PlayerUtils.FormatName(firstName, lastName));
    }

    public void SetStatus_WicketDown_LegBeforeWicket(string firstName_bowler, string lastName_bowler)
    {
        this.status = STATUS.WICKETDOWN;
        this.wicketdowncase = WICKETDOWNCASE.LEG_BEFORE_WICKET;

        // lbw carries no name of its own, so status1Text shows only the red marker and the bowler
        // goes on the second line.
        SetActiveStatusText(false, true, true);
        status1Text.text = GetStyleString_lbw();
        status2Text.text = GetStyleString_bowled(PlayerUtils.FormatName(firstName_bowler, lastName_bowler));
    }

    public void SetStatus_WicketDown_StumpedOut(string firstName_wicketKeeper, string lastName_wicketKeeper, string firstName_bowler, string lastName_bowler)
    {
        this.status = STATUS.WICKETDOWN;
        this.wicketdowncase = WICKETDOWNCASE.STUMPED_OUT;

        SetActiveStatusText(false, true, true);
        status1Text.text = GetStyleString_stumpedout(PlayerUtils.FormatName(firstName_wicketKeeper, lastName_wicketKeeper));
        status2Text.text = GetStyleString_bowled(PlayerUtils.FormatName(firstName_bowler, lastName_bowler));
    }

    /// <summary>
    /// Each flag maps to one text object in order, so every call hides any line left visible by an
    /// earlier call.
    /// </summary>
    void SetActiveStatusText(bool isShowStatusText, bool isShowStatus1Text, bool isShowStatus2Text)
    {
        statusText.gameObject.SetActive(isShowStatusText);
        status1Text.gameObject.SetActive(isShowStatus1Text);
        status2Text.gameObject.SetActive(isShowStatus2Text);
    }

    /// <summary>
    /// For a name N this returns a blue "b " followed by N in bold dark text; every dismissal kind
    /// that names the bowler reuses it.
    /// </summary>
    string GetStyleString_bowled(string name)
    {
        return string.Format("{0}b {1}<b>{2}</b>", colorFontTag_blue, colorFontTag_darkblack, name);
    }

    string GetStyleString_catchout(string name)
    {
        return string.Format("{0}c {1}<b>{2}</b>", colorFontTag_red, colorFontTag_darkblack, name);
    }

    string GetStyleString_lbw()
    {
        return string.Format("{0}lbw", colorFontTag_red);
    }

    /// <summary>
    /// Unlike the other formats, this one wraps the name in parentheses inside the bold tags.
    /// </summary>
    string GetStyleString_runout(string name)
    {
        return string.Format("{0}run out {1}<b>({2})</b>", colorFontTag_red, colorFontTag_darkblack, name);
    }

    string GetStyleString_stumpedout(string name)
    {
        return string.Format("{0}st {1}<b>{2}</b>", colorFontTag_red, colorFontTag_darkblack, name);
    }

}
