/*
 * One row of the training overview table. It shows a player's position, shirt number, name,
 * condition bar, age and quality, and opens that player's view popup when clicked. The popup's
 * close callback refreshes TrainingManager's selection and notifies the caller, which can then
 * rebuild its table.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TrainingOverviewNode : MonoBehaviour {
    [SerializeField] private TextMeshProUGUI pos;
    [SerializeField] private TextMeshProUGUI number;
    [SerializeField] private TextMeshProUGUI playerName;
    [SerializeField] private Image conditionBar;
    [SerializeField] private TextMeshProUGUI conditionText;
    [SerializeField] private List<Color> conditionColor;
    [SerializeField] private TextMeshProUGUI age;
    [SerializeField] private QualityStarGroup qualityLevel;
    [Header("RoleAndSpec")]
    [SerializeField] private UINodeRole uiRole;
    [SerializeField] private UINodeSpec uiSpec;

    public PlayerData Player;
    IPlayerOverviewCaller caller;

    /// <summary>
    /// Stores the player and caller for the click handler, then fills the visible fields through
    /// the overload below.
    /// </summary>
    public void SetPlayerData(PlayerData playerData, IPlayerOverviewCaller caller) {
        Player = playerData;
        this.caller = caller;
        SetPlayerData(playerData.GetBattingOrderOrRule(), playerData.ShirtNumber.ToString(), playerData.FirstName, playerData.LastName, playerData.ConditionInt, playerData.Age, playerData.CA);
        uiRole.Set(playerData);
        uiSpec.Set(playerData);
        SetupOnSelectPlayer();
    }

    public void SetPlayerData(string pos, string no, string firstName, string lastName, int percentCondition, int age, float CA) {
        this.pos.text = pos;
        number.text = no;
        // The name is shortened by PlayerUtils.FormatName with a limit of 12.
        playerName.text = PlayerUtils.FormatName(firstName, lastName, 12);

        // Condition 73 gives a fill of 0.73 and, in the 60–79 band, colour index 1.
        float percentToFill = percentCondition / 100f;
        conditionBar.fillAmount = percentToFill;
        // Maps five 20-point bands to conditionColor indices 4 down to 0, so the list needs five
        // entries. A value outside 0–100 leaves the bar's previous colour.
        if (percentCondition >= 0 && percentCondition < 20) {
            //Superficial
            conditionBar.color = conditionColor[4];
        } else if (percentCondition >= 20 && percentCondition < 40) {
            //Tired
            conditionBar.color = conditionColor[3];
        } else if (percentCondition >= 40 && percentCondition < 60) {
            //Draining
            conditionBar.color = conditionColor[2];
        } else if (percentCondition >= 60 && percentCondition < 80) {
            //Fine
            conditionBar.color = conditionColor[1];
        } else if (percentCondition >= 80 && percentCondition <= 100) {
            //Energetic
            conditionBar.color = conditionColor[0];
        }  
        conditionText.text = (percentCondition) + "%";
        this.age.text = age.ToString();
        qualityLevel.SetQuality(CA);
    }

    void SetupOnSelectPlayer() {
        Button button = GetComponent<Button>();
        // Old listeners are cleared so a re-used row never opens more than one popup per click.
        button.onClick.RemoveAllListeners();

        button.onClick.AddListener(delegate {
            var popup = UIManager.inst.SpawnPopup("PlayerViewPopup").GetComponent<PlayerViewPopup>();
            popup.LoadPlayerData(Player, UserManager.Instance.ClubData.ID);
            popup.SetOnClosedCallback(delegate {
                TrainingManager.Instance.RemoveDeletedAndUpdateSquadSelectedPlayers();
                caller.OnPlayerOverviewClosed(Player);
            });
        });
    }

}
