/*
 * Renders one row in a list of tired players: position, shirt number, formatted name, quality
 * stars, a condition bar colored by 20-point bands, and role and specialty. SetPlayerData stores
 * the player and a caller, fills the row and wires the row button. A tap opens the player view
 * popup, and when the popup closes the caller is told which player was viewed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TrainingTiredPlayerNode : MonoBehaviour {

    #region SERIALIZABLES
    [SerializeField]
    Text positionText;

    [SerializeField]
    Text numberText;

    [SerializeField]
    Text nameText;

    [SerializeField]
    QualityStarGroup qualityLevel;

    [SerializeField]
    Image conditionBar;

    [SerializeField]
    Text conditionText;

    [SerializeField]
    List<Color> conditionColor;

    [Header("RoleAndSpec")]
    [SerializeField]
    UINodeSpec uiSpec;
    [SerializeField]
    UINodeRole uiRole;
    #endregion

    #region VARIABLES
    public PlayerData Player;

    /// <summary>
    /// Stored by SetPlayerData and used only from the popup's close callback, so it must be set
    /// before the row is tapped.
    /// </summary>
    IPlayerOverviewCaller caller;
    #endregion

    #region UNITY FUNCTIONS
    // Start is called before the first frame update
    void Start() {

    }
    #endregion

    #region CUSTOM FUNCTIONS
    public void SetPlayerData(PlayerData playerData, IPlayerOverviewCaller caller) {

        Player = playerData;
        this.caller = caller;

        SetData(Player.GetBattingOrderOrRule(), playerData.ShirtNumber, playerData.FirstName, playerData.LastName, playerData.CA, playerData.ConditionInt);
        uiRole.Set(playerData);
        uiSpec.Set(playerData);

        SetupOnSelectPlayer();
    }

    public void SetData(string position, int number, string firstName, string lastName, float CA, int percentCondition) {

        positionText.text = position;
        numberText.text = number.ToString();
        nameText.text = PlayerUtils.FormatName(firstName, lastName);

        qualityLevel.SetQuality(CA);

        // Condition 35 gives a fill of 0.35 and falls in the 20 to 39 band, so it takes
        // conditionColor[3]. Five colors are needed, with index 0 for 80 to 100; a value outside 0
        // to 100 keeps the previous color.
        float segment = (float)percentCondition / 100;
        conditionBar.fillAmount = segment;

        if (percentCondition >= 0 && percentCondition < 20) {
            conditionBar.color = conditionColor[4];
        }
        else if (percentCondition >= 20 && percentCondition < 40) {
            conditionBar.color = conditionColor[3];
        }
        else if (percentCondition >= 40 && percentCondition < 60) {
            conditionBar.color = conditionColor[2];
        }
        else if (percentCondition >= 60 && percentCondition < 80) {
            conditionBar.color = conditionColor[1];
        }
        else if (percentCondition >= 80 && percentCondition <= 100) {
            conditionBar.color = conditionColor[0];
        }
        conditionText.text = percentCondition + "%";
    }

    void SetupOnSelectPlayer() {
        Button button = this.GetComponent<Button>();
        // Old listeners are removed so a repeated SetPlayerData leaves a single handler.
        button.onClick.RemoveAllListeners();

        button.onClick.AddListener(() => {

            var playerViewPopup = UIManager.inst.SpawnPopup("PlayerViewPopup").GetComponent<PlayerViewPopup>();
            playerViewPopup.LoadPlayerData(Player, UserManager.Instance.ClubData.ID, false, false, false, true);
            // Player is read when the popup closes, so the caller receives the player set most
            // recently.
            playerViewPopup.SetOnClosedCallback(() => {
                caller.OnPlayerOverviewClosed(Player);
            });
        });
    }
    #endregion
}
