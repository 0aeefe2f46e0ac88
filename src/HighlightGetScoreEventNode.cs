/*
 * Fills a scoring highlight row from a player's name, the runs off one ball and any milestone
 * reached, and marks the row GETSCORE with no wicket case.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HighlightGetScoreEventNode : HighlightEventNode
{

	[SerializeField]
	private ACHIEVED achieved;

	[SerializeField]
	private TextMeshProUGUI nameText;

	[SerializeField]
	private Image ballImage;

	[SerializeField]
	private Image achievedImage;

	[SerializeField]
	private Sprite ball4s_sprite;

	[SerializeField]
	private Sprite ball6s_sprite;

	[SerializeField]
	private Sprite thirty_sprite;

	[SerializeField]
	private Sprite fifty_sprite;

	[SerializeField]
	private Sprite century_sprite;

	public void SetData(string firstName, string lastName, int score, ACHIEVED achieved)
	{
		this.status = STATUS.GETSCORE;
        this.wicketdowncase = WICKETDOWNCASE.NONE;

        nameText.text = PlayerUtils.FormatName(firstName, lastName);

        this.achieved = achieved;
        
        // The ball icon is switched on first, then hidden again unless the score is exactly 4 or
        // 6; a score of 3, for example, leaves it off.
        ballImage.gameObject.SetActive(true);
		if (score == 4)
		{
			ballImage.sprite = ball4s_sprite;
		}
		else if (score == 6)
		{
			ballImage.sprite = ball6s_sprite;
		}
		else
		{
            ballImage.gameObject.SetActive(false);
        }
        // Hidden for ACHIEVED.NONE, so that case in the switch below sets no sprite and the image
        // keeps whatever sprite it had.
        achievedImage.gameObject.SetActive(achieved != ACHIEVED.NONE);
        switch (achieved)
        {
            case ACHIEVED.NONE:
                break;

            case ACHIEVED.THIRTY:
				achievedImage.sprite = thirty_sprite;
                break;

            case ACHIEVED.FIFTY:
                achievedImage.sprite = fifty_sprite;
                break;

            case ACHIEVED.CENTURY:
                achievedImage.sprite = century_sprite;
                break;
        }
	}
}
