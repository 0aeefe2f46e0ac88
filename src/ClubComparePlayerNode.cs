/*
 * Fills one player row of the comparison squad list. SetPlayerData stores the player and club id
 * and writes the position, shirt number, name, age, quality stars and role and spec widgets. The
 * header colour marks substitutes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ClubComparePlayerNode : MonoBehaviour
{
    [SerializeField]
    private Image playerHeaderBackground;
    [SerializeField]
    private Color normalPlayerColor;
    [SerializeField]
    private Color subPlayerColor;

    [SerializeField]
    private TextMeshProUGUI playerPosition;
    [SerializeField]
    private TextMeshProUGUI playerNumber;
    [SerializeField]
    private TextMeshProUGUI playerName;
    [SerializeField]
    private TextMeshProUGUI playerAge;
    [SerializeField]
    private QualityStarGroup playerQuality;

    [Header("RoleAndSpec")]
    [SerializeField]
    private UINodeSpec uiSpec;
    [SerializeField]
    private UINodeRole uiRole;

    private PlayerData player;
    private System.Guid club;

    static UnityEngine.Events.UnityAction afx;

    public void SetPlayerData(SquadData squad, PlayerData playerData, System.Guid clubID)
    {
        player = playerData;
        club = clubID;

        playerPosition.text = playerData.GetPositionText(squad);
        // Only the exact position text "SUB" gets the substitute colour. Every other position uses
        // the normal colour.
        playerHeaderBackground.color = playerData.GetPositionText(squad) == "SUB" ? subPlayerColor : normalPlayerColor;
        // The name is formatted with a limit argument of 12 so it fits the row.
        playerName.text = PlayerUtils.FormatName(playerData.FirstName, playerData.LastName, 12);
        playerQuality.SetQuality(playerData.CA);
        playerAge.text = playerData.Age.ToString();
        playerNumber.text = player.ShirtNumber.ToString();
        uiRole.Set(playerData);
        uiSpec.Set(playerData);

    }

    void setupOnSelectPlayer()
    {
        var btn = GetComponent<Button>();
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(() => {
        });
    }
}
