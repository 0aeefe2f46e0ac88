/*
 * Fills one player row of a match report. The PlayerData overload formats the name to 12 through
 * PlayerUtils and hands position, name, CA and injury to the string overload. It then sets the
 * shirt number, the specialty widget and the row's button. The string overload can also be called
 * on its own.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ReportPlayerNode : MonoBehaviour
{
    [SerializeField]
    private Image playerHeaderBackground;
    [SerializeField]
    private Color normalPlayerColor;
    [SerializeField]
    private Color resPlayerColor;
    [SerializeField]
    private Text playerPosition;
    [SerializeField]
    private Text playerNumber;
    [SerializeField]
    private Text playerName;
    [SerializeField]
    private Image playerStatus;
    [SerializeField]
    private QualityStarGroup playerQuality;
    [SerializeField]
    private List<Sprite> playerStatusSprite;

    private PlayerData Player;
    private System.Guid club;

    // --> Match Management - Edit Starting11
    [SerializeField]
    private UINodeSpec uiSpec;

    public void SetPlayerData(SquadData squad, PlayerData playerData, System.Guid clubID) {
        Player = playerData;
        club = clubID;

        SetPlayerData(playerData.GetPositionText(squad), PlayerUtils.FormatName(playerData.FirstName, playerData.LastName, 12), playerData.CA, playerData.RecoveryRemain > 0);
        playerNumber.text = playerData.ShirtNumber.ToString();
        var specialtyAttr = playerData.HasSpeciality;
        // The specialty widget is hidden for players without a specialty and is filled only when
        // shown.
        uiSpec.gameObject.SetActive(specialtyAttr);
        if (specialtyAttr) uiSpec.Set(playerData);
        SetupOnSelectPlayer();
    }

    public void SetPlayerData(string position, string name, float CA, bool injured) {
        playerPosition.text = position;
        // The header uses resPlayerColor only when the position text is exactly RES.
        playerHeaderBackground.color = position != "RES" ? normalPlayerColor : resPlayerColor;
        playerName.text = name;
        playerQuality.SetQuality(CA);

        // In the PlayerData overload, the status icon shows only while RecoveryRemain is above
        // zero. playerStatusSprite needs at least one entry, because index 0 is always read.
        playerStatus.enabled = injured;
        playerStatus.sprite = playerStatusSprite[0];
    }
    // <-- Match Management - Edit Starting11

    private void SetupOnSelectPlayer() {
        var button = GetComponent<Button>();
        // Clearing the listeners first keeps repeated SetPlayerData calls from stacking handlers
        // on the same button.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => {
        });
    }
}
