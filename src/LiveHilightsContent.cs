/*
 * Fills the header and innings view of the live highlights panel. Start colours the innings toggle
 * labels, shows the first innings, scrolls to the bottom and subscribes to the innings toggles.
 * Switching innings then reloads the data, updates the team header through Live.Instance and
 * scrolls to the newest entry. The header methods set names, emblems and batting icons.
 * ResetToggle reapplies label colours after the base class resets the toggles.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LiveHilightsContent : BaseMatchHilightContent
{
    [SerializeField] Text homeTeamNameText;
    [SerializeField] TextMeshProUGUI homeTeamName;
    [SerializeField] LayoutElement homeTeamNameLayout;
    [SerializeField] SetEmblemTemplate homeBadgeImage;
    [SerializeField] Image homeBattingIcon;
    [SerializeField] Text awayTeamNameText;
    [SerializeField] TextMeshProUGUI awayTeamName;
    [SerializeField] LayoutElement awayTeamNameLayout;
    [SerializeField] SetEmblemTemplate awayBadgeImage;
    [SerializeField] Image awayBattingIcon;
    [SerializeField] Button awayBadgeButton;
    [SerializeField] Text headerText;

    [SerializeField] Color disableFontColor;
    [SerializeField] Color enableFontColor;
    [SerializeField] Text startMatchnode;
	[SerializeField] LiveHilightsScrollRect liveHilightsScrollRect;

	void Start()
    {
        SetTabContentStatus();
        ShowDataForInning(1);
		liveHilightsScrollRect.ForceScrollRectToBottom();

        // The listeners act only when a toggle turns on, so the toggle turning off during a switch
        // triggers no second reload.
        firstInningToggle.onValueChanged.AddListener(delegate (bool value) {
             if (value == true)
            {
                ShowDataForInning1();
            }
        });

        secondInningToggle.onValueChanged.AddListener(delegate (bool value) {
             if (value == true)
            {
                ShowDataForInning2();
            }
        });
    }

    public Toggle GetSecondInningToggle()
    {
        return secondInningToggle;
    }

    public void ShowDataForInning1()
	{
		ShowDataForInning(1);
		// The start-of-match node is shown with the first innings and hidden for the second.
		startMatchnode.gameObject.SetActive (true);
	    Live.Instance.SetTeamHeaderAndBattingIcon(1);
		liveHilightsScrollRect.ForceScrollRectToBottom();
	}

	public void ShowDataForInning2()
	{
		ShowDataForInning (2);
		startMatchnode.gameObject.SetActive (false);
	    Live.Instance.SetTeamHeaderAndBattingIcon(2);
		liveHilightsScrollRect.ForceScrollRectToBottom();
	}

    public void SetTabContentStatus()
    {
        SetToggleState(firstInningToggle);
        SetToggleState(secondInningToggle);
        SetToggleState(superOverToggle);
    }

    void SetToggleState(Toggle contentToggle)
    {
        // Without includeInactive, inactive Text children are skipped and keep their previous
        // colour.
        var textArray = contentToggle.GetComponentsInChildren<Text>();
        foreach(var text in textArray)
        {
            text.color = contentToggle.isOn ? enableFontColor : disableFontColor;
        }
    }

    public void SetHomeTeamHeader(string name, ClubEmblemData emblem, bool isBatting){
        homeTeamName.text = name;
        homeTeamNameLayout.enabled = true;
        // The layout width is capped at 370: a name measuring 420 gets 370, and one measuring 200
        // gets 200.
        if (homeTeamName.preferredWidth > 370)
            homeTeamNameLayout.preferredWidth = 370;
        else
            homeTeamNameLayout.preferredWidth = homeTeamName.preferredWidth;

        homeBadgeImage.SetEmblemPattern(emblem);
        homeBattingIcon.enabled = isBatting;
    }

    public void SetAwayTeamHeader(string name, ClubEmblemData emblem, bool isBatting){
        awayTeamName.text = name;
        awayTeamNameLayout.enabled = true;
        // Same 370 cap as the home header.
        if (awayTeamName.preferredWidth > 370)
            awayTeamNameLayout.preferredWidth = 370;
        else
            awayTeamNameLayout.preferredWidth = awayTeamName.preferredWidth;
        
        awayBadgeImage.SetEmblemPattern(emblem);
        awayBattingIcon.enabled = isBatting;
    }

    public void SetClubCompareButton(Guid homeClubID, Guid awayClubID) {
        awayBadgeButton.onClick.RemoveAllListeners();
        // Clearing earlier listeners keeps a single compare action bound to the latest pair of
        // clubs.
        awayBadgeButton.onClick.AddListener(() => ClubCompareData.CompareClubs(homeClubID, awayClubID));
    }

    public void SetBatIcon(bool forHome)
    {
        // Exactly one batting icon ends up visible, whereas the header setters set each side
        // independently.
        homeBattingIcon.enabled = forHome;
        awayBattingIcon.enabled = !forHome;
    }

    public void SetSuperOverEnabled(bool IsSuperOverExist)
    {
        superOverToggle.gameObject.SetActive(IsSuperOverExist);
    }

    public void SetHeaderData(CompetitiveType type) {
        // Shows the competition type's name in capitals, coloured by ColorUtil for that type.
        headerText.text = type.ToString().ToUpper();
        headerText.color = ColorUtil.GetCompetitiveColor(type);
    }

    public override void ResetToggle() {
        base.ResetToggle();
        SetTabContentStatus();
    }
}
