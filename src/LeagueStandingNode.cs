/*
 * Renders one row of a league table. SetTeamData, SetStatData and SetMatchHistory each fill a
 * separate part of the row from caller-supplied values. SetClubCompareButton binds the row button
 * to a club comparison. Start only hides the friend icon and disables the badge button.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeagueStandingNode : MonoBehaviour 
{
	[SerializeField] TextMeshProUGUI posNumberText;
	[SerializeField] Image posBackground;
	[SerializeField] Image nodeBackground;
	[SerializeField] Image statusIcon;
	[SerializeField] SetEmblemTemplate badgeIcon;
	[SerializeField] Button badgeButton;
	[SerializeField] Button leagueStandingButton;
	[SerializeField] TextMeshProUGUI teamNameText;
	[SerializeField] Image friendIcon;
	[SerializeField] TextMeshProUGUI matchPlayedText;
	[SerializeField] TextMeshProUGUI winText;
	[SerializeField] TextMeshProUGUI tiedText;
	[SerializeField] TextMeshProUGUI loseText;
	[SerializeField] TextMeshProUGUI netRunRateText;
	[SerializeField] TextMeshProUGUI pointText;
	[SerializeField] RectTransform formGroup;
	/// <summary>
	/// formString and formColor are indexed in parallel by SetMatchHistory: 0 is a win, 1 a draw, 2
	/// a loss and 3 an empty slot, so each list needs at least four entries.
	/// </summary>
	[SerializeField] List<string> formString;
	[SerializeField] List<Color> formColor;
	[SerializeField] Color nameNormalColor;
	[SerializeField] Color nameOurColor;
	[SerializeField] Color nameFriendColor;
	[SerializeField] Sprite statusIconUp;
	[SerializeField] Sprite statusIconDown;
	[SerializeField] Sprite statusIconStable;
	[SerializeField] Material hilightMaterial;
	[SerializeField] Color grayOutColor;

	void Start()
	{
		friendIcon.gameObject.SetActive(false);
		badgeButton.enabled = false;
	}

    public void SetTeamData(int position, int statusChange, ClubEmblemData emblemData, string teamName, 
        CompetitiveType type, bool isOurTeam, bool isFriend)
	{
		posNumberText.text = position.ToString();
        // Positions numbered 9 and above use grayOutColor; lower numbers take the competition's
        // colour.
        posBackground.color = (position >= 9) ? grayOutColor : ColorUtil.GetCompetitiveColor(type);
        badgeIcon.SetEmblemPattern(emblemData);

        teamNameText.text = teamName;
		// A negative change shows the up icon, a positive change shows the down icon, and zero
		// shows the stable icon.
		if (statusChange < 0) {
			statusIcon.sprite = statusIconUp;
		} else if (statusChange > 0) {
			statusIcon.sprite = statusIconDown;
		} else {
			statusIcon.sprite = statusIconStable;
		}

		// The own-team colour takes precedence over the friend colour when both flags are true.
		if (isOurTeam) {
			teamNameText.color = nameOurColor;
		} else if (isFriend) {
			teamNameText.color = nameFriendColor;
		} else  {
			teamNameText.color = nameNormalColor;
		}

        // Setting null for other clubs means a row first set for the own team and later for
        // another club loses the highlight material.
        nodeBackground.material = isOurTeam ? hilightMaterial : null;
    }

    public void SetClubCompareButton(Guid homeClubID, Guid awayClubID) {
        // Removing earlier listeners first leaves exactly one compare action after repeated calls.
        leagueStandingButton.onClick.RemoveAllListeners();
        leagueStandingButton.onClick.AddListener(() => ClubCompareData.CompareClubs(homeClubID, awayClubID));
    }

    public void SetStatData(int matchPlayed, int winCount, int tiedCount, int loseCount, float NRR, int point)
	{
		matchPlayedText.text = matchPlayed.ToString();
		winText.text = winCount.ToString();
		loseText.text = loseCount.ToString();
		tiedText.text = tiedCount.ToString();
		// For example, 1.234 shows "+1.23", 0 shows "±0.00" and -0.5 shows "-0.50"; F2 uses the
		// current culture's decimal separator.
		if (NRR > 0) {
			netRunRateText.text = "+" + string.Format("{0:F2}", NRR);
		} else if (NRR == 0f) {
			netRunRateText.text = "±" + string.Format("{0:F2}", NRR);
		} else {
			netRunRateText.text = string.Format("{0:F2}", NRR);
		}

		pointText.text = point.ToString();
	}

	public void SetMatchHistory(List<MatchResult> history)
	{
		// Slots are filled from formGroup's last child backwards, newest result first. For
		// example, 3 results and 5 slots put history[2] in child 4, history[1] in child 3 and
		// history[0] in child 2, and children 1 and 0 get the empty-slot entry. Results older than
		// the slot count are ignored.
		int historyMatchSize = Mathf.Min(history.Count, formGroup.childCount);

        int historyIndex = history.Count - 1;

		for (var i = 0; i < historyMatchSize; i++)
		{
            
			var match = history[historyIndex--];
            
            int currentListElement = formGroup.childCount - i - 1;
            var entry = formGroup.GetChild(currentListElement);

			// A MatchResult value not listed here leaves that slot's previous text and colour
			// unchanged.
			switch (match) {
			// All three win kinds share the win label and colour at index 0.
			case MatchResult.WinNormal:
				entry.GetComponentInChildren<TextMeshProUGUI>().text = formString[0];
				entry.GetComponent<Image>().color = formColor[0];
				break;
			case MatchResult.WinTie:
				entry.GetComponentInChildren<TextMeshProUGUI>().text = formString[0];
				entry.GetComponent<Image>().color = formColor[0];
				break;
			case MatchResult.WinBye:
				entry.GetComponentInChildren<TextMeshProUGUI>().text = formString[0];
				entry.GetComponent<Image>().color = formColor[0];
				break;
			case MatchResult.Draw:
				entry.GetComponentInChildren<TextMeshProUGUI>().text = formString[1];
				entry.GetComponent<Image>().color = formColor[1];
				break;
			case MatchResult.Lose:
				entry.GetComponentInChildren<TextMeshProUGUI>().text = formString[2];
				entry.GetComponent<Image>().color = formColor[2];
				break;
			}
		}

        // Resetting the leftover slots clears results drawn by an earlier call with a longer
        // history.
        for (var i = historyMatchSize; i < formGroup.childCount; i++)
        {
            int currentListElement = formGroup.childCount - i - 1;
            var entry = formGroup.GetChild(currentListElement);
            entry.GetComponent<Image>().color = formColor[3];
            entry.GetComponentInChildren<TextMeshProUGUI>().text = formString[3];
        }
    }
}
