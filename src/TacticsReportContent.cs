/*
 * Shows both lineups of a match report. LoadMatchData reads the two clubs from the provider and
 * colours the field. SetData then rebuilds one ReportPlayerNode per lineup player on each side and
 * records each player's regular and powerplay positions. The powerplay and regular buttons flip
 * isPowerPlay, redraw the field from the matching position lists and briefly show a status popup.
 * The home toggle switches which side's rows and field view are visible. Start wires the buttons
 * and the toggle, and OnDisable stops the popup coroutine and hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class TacticsReportContent : MonoBehaviour
{
    [SerializeField]
    private ReportPlayerNode reportPlayerNode;
    [SerializeField]
    private RectTransform tableContent;
    [SerializeField]
    private CricketField fieldArea;

    [SerializeField]
    private Toggle homeTeamToggle;
    [SerializeField]
    private Toggle awayTeamToggle;

    [SerializeField]
    private Color enableFontColor;
    [SerializeField]
    private Color disableFontColor;

    [SerializeField]
    private Image fieldBackground;
    [SerializeField]
    private Color powerPlayColor;
    [SerializeField]
    private Color regularColor;

    [SerializeField]
    private Button powerPlayButton;
    [SerializeField]
    private Button regularButton;

    [SerializeField]
    private RectTransform StatusPopup;
    [SerializeField]
    private float waitSeconds;

    /// <summary>
    /// Starts true, so powerplay positions are drawn first. SetFieldPositions reads it on every
    /// redraw.
    /// </summary>
    public bool isPowerPlay = true;

    private Guid homeClub;
    private Guid awayClub;

    /// <summary>
    /// These lists run in parallel with homeNodes and awayNodes: entry i of each belongs to the
    /// i-th lineup player added in SetData.
    /// </summary>
    private List<string> homeFormationRegular = new List<string>();
    private List<string> homeFormationPowerplay = new List<string>();
    private List<string> awayFormationRegular = new List<string>();
    private List<string> awayFormationPowerplay = new List<string>();

    private List<ReportPlayerNode> homeNodes = new List<ReportPlayerNode>();
    private List<ReportPlayerNode> awayNodes = new List<ReportPlayerNode>();

    private void Start()
    {
        SetTabContentStatus();
        powerPlayButton.onClick.RemoveAllListeners();
        // Each button hides itself and shows the other, so only one is visible at a time. Pressing
        // the powerplay button switches to regular mode, and pressing the regular button switches
        // back.
        powerPlayButton.onClick.AddListener(() => {
            isPowerPlay = false;
            powerPlayButton.gameObject.SetActive(false);
            regularButton.gameObject.SetActive(true);
            fieldBackground.color = regularColor;
            SetFieldPositions();
            ShowStatusPopup();
            SoundManager.Instance.Play("toggle");
        });

        regularButton.onClick.RemoveAllListeners();
        regularButton.onClick.AddListener(() => {
            isPowerPlay = true;
            powerPlayButton.gameObject.SetActive(true);
            regularButton.gameObject.SetActive(false);
            fieldBackground.color = powerPlayColor;
            SetFieldPositions();
            ShowStatusPopup();
            SoundManager.Instance.Play("toggle");
        });

        // Only the home toggle has a listener, so the away side is shown whenever the home toggle
        // turns off.
        homeTeamToggle.onValueChanged.AddListener((bool value) => {
            if(value == true)
            {
                ShowHome();
            }
            else
            {
                ShowAway();
            }
        });
    }

    void OnDisable()
    {
        // Stopping the coroutines removes the pending wait that would hide the popup, so the popup
        // is hidden here directly.
        StopAllCoroutines();
        StatusPopup.gameObject.SetActive(false);
    }

    public void SetTabContentStatus()
    {
        SetToggleState(homeTeamToggle);
        SetToggleState(awayTeamToggle);
    }

    private void SetToggleState(Toggle contentToggle)
    {
        if (contentToggle.isOn)
        {
            contentToggle.GetComponentInChildren<Text>().color = enableFontColor;
        }
        else
        {
            contentToggle.GetComponentInChildren<Text>().color = disableFontColor;
        }
    }

    public void ShowStatusPopup()
    {
        // Restarting cancels any earlier wait, so rapid presses leave one popup showing the latest
        // mode for a full waitSeconds.
        StopAllCoroutines();
        StatusPopup.gameObject.SetActive(false);
        StartCoroutine(PlayAnimationSequence());
    }

    private IEnumerator PlayAnimationSequence()
    {
        // The mode is read when the coroutine starts, after the button handlers have already
        // flipped isPowerPlay.
        string statusText = string.Format("You're currently in {0} mode", isPowerPlay ? "POWERPLAY" : "REGULAR");

        StatusPopup.GetComponentInChildren<Text>(true).text = statusText;
        StatusPopup.gameObject.SetActive(true);
        
        yield return new WaitForSeconds(waitSeconds);

        StatusPopup.gameObject.SetActive(false);
    }

    public void LoadMatchData(IMatchReportDataProvider provider)
    {
        homeClub = provider.GetHomeTeam().Club.ID;
        awayClub = provider.GetAwayTeam().Club.ID;

        string homePrimaryColor = provider.GetHomeTeam().Club.Jerseys[provider.GetHomeTeam().Club.ActiveJersey].TeamPrimaryColor;
        string awayPrimaryColor = provider.GetAwayTeam().Club.Jerseys[provider.GetAwayTeam().Club.ActiveJersey].TeamPrimaryColor;
        string awaySecondaryColer = provider.GetAwayTeam().Club.Jerseys[provider.GetAwayTeam().Club.ActiveJersey].TeamSecondaryColer;
        // When both primary colours match, the away side takes its secondary colour instead; for
        // example, two red primaries give home red and away its secondary.
        fieldArea.SetPrimaryColor(homePrimaryColor, homePrimaryColor == awayPrimaryColor ? awaySecondaryColer : awayPrimaryColor);

        SetData(provider.GetHomeTeam().Squad, provider.GetAwayTeam().Squad);
    }

    private void SetData(SquadData homeSquad, SquadData awaySquad)
    {
        List<UnitLineUp> homeRoster = homeSquad.LineUp;
        List<UnitLineUp> awayRoster = awaySquad.LineUp;

        // Old rows are destroyed and the lists cleared before rebuilding, so repeated loads do not
        // duplicate rows or positions.
        homeFormationRegular.Clear();
        homeFormationPowerplay.Clear();
        foreach (var node in homeNodes)
        {
            Destroy(node.gameObject);
        }
        homeNodes.Clear();

        foreach (var unit in homeRoster)
        {
            // Only units whose role is Lineup get a row and positions; the rest are skipped on
            // both sides.
            if(unit.Role != SquadRole.Lineup) { continue; }

            homeFormationRegular.Add(unit.RegularLineUp);
            homeFormationPowerplay.Add(unit.PowerPlayLineUp);
            var node = AddPlayer(homeSquad, homeSquad.GetPlayerData(unit.PlayerID), homeClub);
            homeNodes.Add(node);
        }

        awayFormationRegular.Clear();
        awayFormationPowerplay.Clear();
        foreach (var node in awayNodes)
        {
            Destroy(node.gameObject);
        }
        awayNodes.Clear();
        
        foreach (var unit in awayRoster)
        {
            if (unit.Role != SquadRole.Lineup) { continue; }

            awayFormationRegular.Add(unit.RegularLineUp);
            awayFormationPowerplay.Add(unit.PowerPlayLineUp);
            var node = AddPlayer(awaySquad, awaySquad.GetPlayerData(unit.PlayerID), awayClub);
            awayNodes.Add(node);
        }

        // The field is redrawn in the current mode, then the visible side follows the home toggle.
        SetFieldPositions();

        if(homeTeamToggle.isOn)
        {
            ShowHome();
        }else
        {
            ShowAway();
        }
    }

    private void SetFieldPositions()
    {
        if (isPowerPlay)
        {
            fieldArea.SetData(homeFormationPowerplay, awayFormationPowerplay);
        }else
        {
            fieldArea.SetData(homeFormationRegular, awayFormationRegular);
        }
    }

    private ReportPlayerNode AddPlayer(SquadData squad, PlayerData playerData, Guid clubID)
    {
        var node = Instantiate(reportPlayerNode);
        // SetParent with false keeps local values, so the position and scale are reset for the row
        // to lay out under tableContent.
        node.transform.SetParent(tableContent, false);
        node.transform.localPosition = Vector3.zero;
        node.transform.localScale = Vector3.one;
        node.SetPlayerData(squad, playerData, clubID);

        return node;
    }

    private void ShowHome()
    {
        // If this side has no rows, nothing changes and the previously shown side stays visible.
        if(homeNodes.Count == 0) { return; }

        fieldArea.ShowHome();
        foreach (var item in awayNodes)
        {
            item.gameObject.SetActive(false);
        }

        foreach (var item in homeNodes)
        {
            item.gameObject.SetActive(true);
        }
    }

    private void ShowAway()
    {
        // Same guard as ShowHome, so an empty away side leaves the current view as it is.
        if (awayNodes.Count == 0) { return; }

        fieldArea.ShowAway();
        foreach (var item in awayNodes)
        {
            item.gameObject.SetActive(true);
        }

        foreach (var item in homeNodes)
        {
            item.gameObject.SetActive(false);
        }
    }
}
