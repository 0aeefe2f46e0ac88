/*
 * Shows an innings summary row. SetData marks the node as a summary, picks the innings or
 * last-innings colour set from isOpponent, and writes the extras, the overs and the runs-wickets
 * score.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScoreboardSummaryNode : ScoreboardNode
{
    //set text
    [SerializeField]
    private TextMeshProUGUI extraText;
    [SerializeField]
    private TextMeshProUGUI overText;
    [SerializeField]
    private TextMeshProUGUI scoreText;

    //set color
    [SerializeField]
    private Image background;
    [SerializeField]
    private Color colorBgInning;
    [SerializeField]
    private Color colorBgLastInning;
    [SerializeField]
    private Color colorTextInning;
    [SerializeField]
    private Color colorTextLastInning;

    public void SetData(int extra, int over, int ball, int score, int playerout, bool isOpponent)
    {
        scoreType = SCORETYPE.SUMMARY;

        SetBackgroundAndTextColor(isOpponent);
        SetExtraText(extra);
        SetOverText(over, ball);
        SetScore(score, playerout);
    }

    private void SetBackgroundAndTextColor(bool isOpponent)
    {
        if (isOpponent)
        {
            background.color = colorBgLastInning;
            SetTextColor(colorTextLastInning);
        }
        else 
        {
            background.color = colorBgInning;
            SetTextColor(colorTextInning);
        }
    }

    private void SetExtraText(int extra)
    {
        extraText.text = "extras" + " " + extra;
    }

    private void SetOverText(int over, int ball)
    {
        // A whole number of overs prints without a decimal, so over 5 with ball 0 gives Overs 5.
        if (ball == 0)
        {
            overText.text = string.Format("Overs {0}", over);
        }
        else
        {
            // Over 19 with ball 6 is shown as 20; any other pair prints as over.ball, so over 3
            // with ball 4 gives 3.4.
            string overStr = (over == 19 && ball == 6) ? "20" : over + "." + ball;
            overText.text = string.Format("Overs {0}", overStr);
        }
    }

    private void SetScore(int score, int playerout)
    {
        // Score and outs are joined with a hyphen, so 145 and 3 give 145-3.
        scoreText.text = score + "-" + playerout;
    }

    private void SetTextColor(Color color)
    {
        extraText.color = color;
        overText.color = color;
        scoreText.color = color;
    }
}
