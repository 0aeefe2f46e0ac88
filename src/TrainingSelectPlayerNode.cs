/*
 * Renders one player row in the training selection table: position with a reserve tint, shirt
 * number, name, a condition bar colored by 20-point bands, age, quality stars, role and specialty,
 * and an injury marker. Injured players get their select toggle hidden, which keeps them out of
 * selection. Start applies a highlight material from the toggle's state, and tapping the row opens
 * the player view popup.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class TrainingSelectPlayerNode : MonoBehaviour {

    #region SERIALIZABLES
    [SerializeField]
    List<Image> nodeBackground;
    [SerializeField]
    Material hilightMaterial;

    [SerializeField]
    TextMeshProUGUI position;

    [SerializeField]
    TextMeshProUGUI number;

    [SerializeField]
    TextMeshProUGUI playerName;

    [SerializeField]
    Image conditionBar;

    [SerializeField]
    Image conditionHilight;

    [SerializeField]
    TextMeshProUGUI conditionText;

    [SerializeField]
    List<Color> conditionColor;

    [SerializeField]
    TextMeshProUGUI age;

    [SerializeField]
    QualityStarGroup qualityLevel;

    [SerializeField]
    RectTransform InjuryIcon;

    [SerializeField]
    public Toggle selectToggle;

    [SerializeField]
    Color normalHeadColor;

    [SerializeField]
    Color resHeadColor;

    [SerializeField]
    Image positionImage;

    [Header("RoleAndSpec")]
    [SerializeField]
    UINodeRole uiRole;
    [SerializeField]
    UINodeSpec uiSpec;
    #endregion

    #region VARIABLES
    /// <summary>
    /// Set by SetPlayerData; the list screen matches rows to players through its ID.
    /// </summary>
    public PlayerData Player { get; private set; }
    #endregion

    #region UNITY FUNCTIONS


    // Start is called before the first frame update
    void Start() {
        SetHighlightState();
    }
    #endregion

    #region CUSTOM FUNCTIONS
    public void SetPlayerData(PlayerData playerData) {
        Player = playerData;

        // A player counts as injured while RecoveryRemain is above zero.
        SetPlayerData(playerData.GetBattingOrderOrRule(), playerData.ShirtNumber.ToString(), playerData.FirstName, playerData.LastName, playerData.ConditionInt, playerData.Age, playerData.CA, playerData.RecoveryRemain>0);
        uiRole.Set(playerData);
        uiSpec.Set(playerData);

        SetupOnSelectPlayer();
    }

    public void SetPlayerData(string pos, string no, string firstName, string lastName, int percentCondition, int age, float CA, bool injured) {
        position.text = pos;
        // The "RES" label gets its own header color; every other label uses the normal one.
        positionImage.color = pos == "RES" ? resHeadColor : normalHeadColor;

        number.text = no;
        playerName.text = PlayerUtils.FormatName(firstName, lastName);

        // Condition 65 gives a fill of 0.65 and falls in the 60 to 79 band, so it takes
        // conditionColor[1]. The bands need five colors, with index 0 for the best; a value
        // outside 0 to 100 keeps the previous color.
        float segment = (float)percentCondition / 100;
        conditionBar.fillAmount = segment;
        conditionHilight.fillAmount = segment;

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

        this.age.text = age.ToString();

        qualityLevel.SetQuality(CA);

        InjuryIcon.gameObject.SetActive(injured);
        // A hidden toggle is skipped by GetComponentsInChildren in the list's select-all, so
        // injured players are never selected.
        selectToggle.gameObject.SetActive(!injured);
    }

    /// <summary>
    /// Reads the toggle at call time; Start is where this file calls it.
    /// </summary>
    public void SetHighlightState() {
        foreach (Image image in nodeBackground) {
            image.material = selectToggle.isOn ? hilightMaterial : null;
        }
    }

    void SetupOnSelectPlayer() {
        Button button = this.GetComponent<Button>();
        // Old listeners are removed so calling SetPlayerData again does not open several popups
        // per tap.
        button.onClick.RemoveAllListeners();

        button.onClick.AddListener(() => {
            
            var playerViewPopup = UIManager.inst.SpawnPopup("PlayerViewPopup").GetComponent<PlayerViewPopup>();
            // Player is read when the row is tapped, so it shows whatever player was set last.
            playerViewPopup.LoadPlayerData(Player, UserManager.Instance.ClubData.ID, false, false, false, true);
        });
    }
    #endregion
}
