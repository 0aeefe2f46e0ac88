/*
 * Fills a substitution highlight row: marks it SUBSTITION, applies the club's jersey pattern to
 * the jersey widget, and shows the formatted name and the shirt number as text.
 */
using UnityEngine;
using TMPro;

public class HighlightSubstitutionEventNode : HighlightEventNode
{

    [SerializeField]
    private TextMeshProUGUI nameText;

    [SerializeField]
	private SetJerseyTemplate jersey;

    [SerializeField]
	private TextMeshProUGUI shirtNumberText;

    public void SetData(string firstName, string lastName, int shirtNumber, ClubJerseyData clubJerseyData)
    {
        this.status = STATUS.SUBSTITION;
        this.wicketdowncase = WICKETDOWNCASE.NONE;

		jersey.SetShirtPattern(clubJerseyData);
        nameText.text = PlayerUtils.FormatName(firstName, lastName);
		shirtNumberText.text = shirtNumber.ToString();
	}
}
