/*
 * Drives the live match detail page. Toggles, each paired with a content panel, decide which
 * panels are active, each tab label's colour and the localized title that TopMenu shows. Start
 * syncs panels and labels, wires TopMenu's formation button to open a formation popup for the
 * current live match, then localizes the labels. ResetTab turns the match toggle on and the others
 * off, then reapplies label colours, panels and title.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LiveDetailContent : MonoBehaviour
{
    /// <summary>
    /// Localization keys passed to LocalizationManager.GetText; the hilights and highlight tabs
    /// both use highlightKeyText.
    /// </summary>
    private string matchKeyText = "match_cap";
    private string highlightKeyText = "highlights";
    private string statisticsKeyText = "statistics";
    private string fanKeyText = "fan";
    private string stadiumKeyText = "stadium";
    private string formationKeyText = "formation";

    /// <summary>
    /// Key chosen by SetSwitchContent and looked up when the top menu title is set.
    /// </summary>
    private string title;

    [SerializeField] Toggle matchTab;
    [SerializeField] Toggle hilightsTab;
    [SerializeField] Toggle statisticsTab;
    [SerializeField] Toggle fanTab;
    [SerializeField] Toggle highlightTab;
    [SerializeField] Toggle stadiumTab;
    [SerializeField] RectTransform matchContent;
    [SerializeField] RectTransform hilightsContent;
    [SerializeField] RectTransform statisticsContent;
    [SerializeField] RectTransform fanContent;
    [SerializeField] RectTransform highlightContent;
    [SerializeField] RectTransform stadiumContent;
    /// <summary>
    /// Replaced in Start by TopMenu's live formation button, so the serialized value is not the
    /// button that ends up wired.
    /// </summary>
    [SerializeField] Button formationButton;

    [SerializeField] Color enableFontColor;
    [SerializeField] Color disableFontColor;

    [SerializeField] Text scoreBarText;
    [SerializeField] TextMeshProUGUI formationText;

    void Start ()
	{
        SetSwitchContent();
		SetTabContentStatus();
		
        formationButton = TopMenu.Instance.GetLiveFormationButton();
        // The listener reads Live.Instance.CurrentLiveMatchData when clicked, so the popup shows
        // whichever match is live at that moment.
        formationButton.onClick.AddListener(() => {
            var popup = UIManager.inst.SpawnPopup("FormationPopup") as FormationPopup;
            LiveMatchData matchData = Live.Instance.CurrentLiveMatchData;
            string homeColourPalette = matchData.HomeTeam.Club.Jerseys[matchData.HomeTeam.Club.ActiveJersey].TeamPrimaryColor;
            // The away team uses its secondary colour only when its primary equals the home
            // primary. For example, two red primaries give home red against the away secondary;
            // otherwise both primaries are used.
            string awayColourPalette = matchData.AwayTeam.Club.Jerseys[matchData.AwayTeam.Club.ActiveJersey].TeamPrimaryColor == homeColourPalette ?
            matchData.AwayTeam.Club.Jerseys[matchData.AwayTeam.Club.ActiveJersey].TeamSecondaryColer : matchData.AwayTeam.Club.Jerseys[matchData.AwayTeam.Club.ActiveJersey].TeamPrimaryColor;

            popup.SetData(matchData.HomeTeam.Squad, matchData.AwayTeam.Squad, homeColourPalette, awayColourPalette);
        });

        // Must follow the assignment above because the text lives on TopMenu's button, and
        // RefreshLocalizationDisplayedTexts writes to it.
        formationText = formationButton.GetComponentInChildren<TextMeshProUGUI>();

        RefreshLocalizationDisplayedTexts();
	}

    void RefreshLocalizationDisplayedTexts()
    {
        RefreshDisplayedTextInChild(matchTab.transform, matchKeyText);
        RefreshDisplayedTextInChild(hilightsTab.transform, highlightKeyText);
        RefreshDisplayedTextInChild(statisticsTab.transform, statisticsKeyText);
        RefreshDisplayedTextInChild(fanTab.transform, fanKeyText);

        formationText.text = Singleton<LocalizationManager>.Instance.GetText(formationKeyText);
    }
    
    void RefreshDisplayedTextInChild(Transform trans, string keyText)
    {
        // Passing true includes inactive children; only the first Text found is changed.
        Text textComponent = trans.GetComponentInChildren<Text>(true);
        textComponent.text = Singleton<LocalizationManager>.Instance.GetText(keyText);
    }

    public void SetSwitchContent()
    {
		matchContent.gameObject.SetActive(matchTab.isOn);
		hilightsContent.gameObject.SetActive(hilightsTab.isOn);
		statisticsContent.gameObject.SetActive(statisticsTab.isOn);
		fanContent.gameObject.SetActive(fanTab.isOn);
		highlightContent.gameObject.SetActive(highlightTab.isOn);
		stadiumContent.gameObject.SetActive(stadiumTab.isOn);

        // The checks have no else, so when several toggles are on, the last match wins, with
        // stadium taking precedence. When none is on, the previous title key is reused.
        if(matchTab.isOn)
        {
            title = matchKeyText;
        }
        if(hilightsTab.isOn)
        {
            title = highlightKeyText;
        }
        if(statisticsTab.isOn)
        {
            title = statisticsKeyText;
        }
        if(fanTab.isOn)
        {
            title = fanKeyText;
        }
        if(highlightTab.isOn)
        {
            title = highlightKeyText;
        }
        if(stadiumTab.isOn)
        {
            title = stadiumKeyText;
        }

        string tabTitle = Singleton<LocalizationManager>.Instance.GetText(title);
        TopMenu.Instance.SetTitleText(tabTitle);
    }

    public void SetTabContentStatus()
    {
	    SetToggleState(matchTab);
	    SetToggleState(hilightsTab);
	    SetToggleState(statisticsTab);
	    SetToggleState(fanTab);
	    SetToggleState(highlightTab);
	    SetToggleState(stadiumTab);
    }
	    
	public void Update()
	{
		// Runs every frame, setting the pagination page count to zero while this page is enabled.
		PaginationPanel.inst.SetPaginationPageAmount(0);
	}

    void SetToggleState(Toggle contentToggle)
    {
    	if(contentToggle.isOn)
        {
			contentToggle.GetComponentInChildren<Text>(true).color = enableFontColor;
        }
        else
        {
			contentToggle.GetComponentInChildren<Text>(true).color = disableFontColor;
		}
    }

    public void SetScoreBarText(string scoreText) {
		// Keeps at most the last 105 characters. A 120-character string loses its first 15, and
		// shorter strings pass through whole.
		scoreBarText.text = scoreText.Substring(Math.Max(0, scoreText.Length - 105));
    }

    public void ShowFansTab(bool show)
    {
        fanTab.gameObject.SetActive(show);
    }

    public void ShowStadiumTab(bool show)
    {
        stadiumTab.gameObject.SetActive(show);
    }

    public void ResetTab()
    {
        // Setting isOn directly and then calling both methods brings labels, panels and title back
        // to the match tab.
        matchTab.isOn = true;
        hilightsTab.isOn = false;
        statisticsTab.isOn = false;
        fanTab.isOn = false;
        highlightTab.isOn = false;
        stadiumTab.isOn = false;

        SetTabContentStatus();
        SetSwitchContent();
    }
}
