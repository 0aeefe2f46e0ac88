/*
 * Sets the end-of-match banner and status text for a result: draws use the tied sprite and colour,
 * losses the lose ones, and the three win kinds share the win ones.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchEndedOverviewContent : MonoBehaviour {

	[SerializeField] private Text statusText;
	[SerializeField] private Image bannerImage;
	[SerializeField] private Button shareButton;
	[SerializeField] private InputField shareTextInput;
	[SerializeField] private Sprite winImage;
	[SerializeField] private Sprite tiedImage;
	[SerializeField] private Sprite loseImage;

	[SerializeField] private Color winTextColor;
	[SerializeField] private Color tiedTextColor;
	[SerializeField] private Color loseTextColor;

	/// <summary>
	/// A result outside the listed cases updates only the text, leaving the previous banner and
	/// text colour.
	/// </summary>
	public void SetOverviewData(string status, MatchResult result)
	{
		statusText.text = status;

		switch (result)
		{
			case MatchResult.Draw:
				bannerImage.sprite = tiedImage;
				statusText.color = tiedTextColor;
				break;

			case MatchResult.Lose:
				bannerImage.sprite = loseImage;
				statusText.color = loseTextColor;
				break;

			case MatchResult.WinNormal:
			case MatchResult.WinTie:
			case MatchResult.WinBye:
				bannerImage.sprite = winImage;
				statusText.color = winTextColor;
				break;
		}
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

}
