/*
 * Shows one club's starting lineup as a table of player rows and as positions on a cricket field.
 * LoadClubCompareData stores the club and its data, rebuilds the rows, and maps each lineup
 * player's shirt number by regular and by power-play position. Two buttons toggle between those
 * formations. Each click flips isPowerPlay, swaps which button is visible, recolours the field,
 * redraws the positions and shows a timed status popup naming the new mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SquadClubCompareContent : MonoBehaviour
{
    [SerializeField]
    private ClubComparePlayerNode playerNode = null;

    [SerializeField]
    private RectTransform tableContent = null;

    [SerializeField]
    private ClubCompareCricketField fieldArea = null;

    [SerializeField]
    private Image fieldBackground = null;

    [SerializeField]
    private Color powerPlayColor = new Color();

    [SerializeField]
    private Color regularColor = new Color();

    [SerializeField]
    private Button powerPlayButton = null;

    [SerializeField]
    private Button regularButton = null;

    [SerializeField]
    private RectTransform StatusPopup = null;

    [SerializeField]
    private float waitSeconds = 0;

    [SerializeField]
    private ScrollRect playerTableScrollRect = null;

    /// <summary>
    /// Rows created by AddPlayer, kept so that the next load can destroy them before building new
    /// ones.
    /// </summary>
    private List<ClubComparePlayerNode> nodes = new List<ClubComparePlayerNode>();
    private Guid club;
    private ClubCompareData data;
    /// <summary>
    /// Maps a lineup position string to the shirt number playing there, with one map per mode.
    /// SetFieldPositions hands the active map to the field.
    /// </summary>
    private Dictionary<string, int> formationRegular = new Dictionary<string, int>();
    private Dictionary<string, int> formationPowerplay = new Dictionary<string, int>();
    /// <summary>
    /// Starts in power-play mode. The visible button belongs to the current mode, and clicking it
    /// switches to the other mode.
    /// </summary>
    public bool isPowerPlay = true;

    private void Start()
    {
        powerPlayButton.onClick.RemoveAllListeners();
        powerPlayButton.onClick.AddListener(() =>
        {
            isPowerPlay = false;
            powerPlayButton.gameObject.SetActive(false);
            regularButton.gameObject.SetActive(true);
            fieldBackground.color = regularColor;
            SetFieldPositions();
            ShowStatusPopup();
            SoundManager.Instance.Play("toggle");
        });

        regularButton.onClick.RemoveAllListeners();
        regularButton.onClick.AddListener(() =>
        {
            isPowerPlay = true;
            powerPlayButton.gameObject.SetActive(true);
            regularButton.gameObject.SetActive(false);
            fieldBackground.color = powerPlayColor;
            SetFieldPositions();
            ShowStatusPopup();
            SoundManager.Instance.Play("toggle");
        });
    }

    private void OnDisable()
    {
        // Ends any popup sequence and hides the popup so it is not left showing when the panel
        // returns. The player table also scrolls back to the top.
        StopAllCoroutines();
        StatusPopup.gameObject.SetActive(false);
        playerTableScrollRect.verticalNormalizedPosition = 1f;
    }

    public void ShowStatusPopup()
    {
        // Stopping the earlier sequence first means rapid toggles restart the timer, instead of an
        // older run hiding the new popup early.
        StopAllCoroutines();
        StatusPopup.gameObject.SetActive(false);
        StartCoroutine(PlayAnimationSequence());
    }

    private IEnumerator PlayAnimationSequence()
    {
        string modeKeyText;

        if (isPowerPlay)
        {
            modeKeyText = LocalizationKeys.Sqaud.in_mode_powerplay;
        }
        else
        {
            modeKeyText = LocalizationKeys.Sqaud.in_mode_regular;
        }

        // Passing true makes GetComponentInChildren also search inactive children, which is needed
        // because the popup is still hidden at this point.
        StatusPopup.GetComponentInChildren<Text>(true).text = Singleton<LocalizationManager>.Instance.GetText(modeKeyText);
        StatusPopup.gameObject.SetActive(true);
        yield return new WaitForSeconds(waitSeconds);
        StatusPopup.gameObject.SetActive(false);
    }

    public void LoadClubCompareData(ClubCompareData clubCompareData, Guid clubID)
    {
        club = clubID;
        data = clubCompareData;

        SetData(clubCompareData.Squad);
    }

    // Set first XI squad list
    private void SetData(SquadData squad)
    {
        var lineUpData = squad.LineUp;

        // Both maps and all old rows are cleared so that loading another club does not mix in the
        // previous lineup.
        formationRegular.Clear();
        formationPowerplay.Clear();

        foreach (var node in nodes)
        {
            Destroy(node.gameObject);
        }

        nodes.Clear();

        foreach (var lineUpUnit in lineUpData)
        {
            // Only players with the Lineup role are placed, and each one fills both maps.
            // Dictionary.Add throws if two players share a position string in the same mode.
            if (lineUpUnit.Role != SquadRole.Lineup)
            {
                continue;
            }

            formationRegular.Add(lineUpUnit.RegularLineUp, squad.GetPlayerData(lineUpUnit.PlayerID).ShirtNumber);
            formationPowerplay.Add(lineUpUnit.PowerPlayLineUp, squad.GetPlayerData(lineUpUnit.PlayerID).ShirtNumber);

            var node = AddPlayer(squad, squad.GetPlayerData(lineUpUnit.PlayerID));
            nodes.Add(node);
        }

        SetFieldPositions();
        fieldArea.UpdateDisplayList(false);
    }

    private void SetFieldPositions()
    {
        if (isPowerPlay)
        {
            fieldArea.SetData(formationPowerplay, formationPowerplay, data);
        }
        else
        {
            fieldArea.SetData(formationRegular, formationRegular, data);
        }
    }

    // Player table content
    private ClubComparePlayerNode AddPlayer(SquadData squad, PlayerData playerData)
    {
        var node = Instantiate(playerNode);
        // Parenting with worldPositionStays false and resetting position and scale keeps the row
        // at the table's layout size rather than its prefab's world placement.
        node.transform.SetParent(tableContent, false);
        node.transform.localPosition = Vector3.zero;
        node.transform.localScale = Vector3.one;
        node.SetPlayerData(squad, playerData, club);

        return node;
    }
}
