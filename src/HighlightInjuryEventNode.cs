/*
 * Fills an injury highlight row with the formatted player name and marks it INJURY with no wicket
 * case.
 */
using UnityEngine;
using TMPro;

public class HighlightInjuryEventNode : HighlightEventNode
{
    [SerializeField]
    private TextMeshProUGUI nameText;

    public void SetData(string firstName, string lastName)
    {
        this.status = STATUS.INJURY;
        this.wicketdowncase = WICKETDOWNCASE.NONE;

        nameText.text = PlayerUtils.FormatName(firstName, lastName);
    }
}
