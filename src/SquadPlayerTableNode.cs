/*
 * Fills one row of a squad table from a PlayerData. The public SetData flattens the player into
 * plain values, and the private overload writes them into a fixed header (position, shirt number,
 * name, role, spec) and five tab groups (general, stats, form, contract, fame). Threshold helpers
 * turn numbers into icons and colors: condition picks a bar color, morale a face sprite, contract
 * years and retirement a warning icon, and fame a silver or gold badge. SetShowCurrentPage then
 * shows the one group that matches the selected tab, and the three background methods swap the
 * material on every listed background image.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SquadPlayerTableNode : MonoBehaviour {
    [SerializeField] Sprite iconWarning;
    [SerializeField] Sprite iconPreWarning;
    [SerializeField] Sprite iconInjury;
    [SerializeField] Sprite iconAuction;
    [SerializeField] Sprite iconYellowCard;
    [SerializeField] Sprite iconRedCard;
    [SerializeField] Sprite iconExhaust;

    [SerializeField] Sprite iconBgRoles_training;
    [SerializeField] Sprite iconBgRoles_ar;
    [SerializeField] Sprite iconBgRoles_bl;
    [SerializeField] Sprite iconBgRoles_bt;

    [SerializeField] Sprite iconCatcher;
    [SerializeField] Sprite iconFastBowler;
    [SerializeField] Sprite iconPowerBatsman;
    [SerializeField] Sprite iconPrecisionBatsman;
    [SerializeField] Sprite iconSpinBowler;
    [SerializeField] Sprite iconWicketKeeper;

    [SerializeField] Sprite iconCatcher_disable;
    [SerializeField] Sprite iconFastBowler_disable;
    [SerializeField] Sprite iconPowerBatsman_disable;
    [SerializeField] Sprite iconPrecisionBatsman_disable;
    [SerializeField] Sprite iconSpinBowler_disable;
    [SerializeField] Sprite iconWicketKeeper_disable;
    [SerializeField] Sprite iconMorale_superpoor;
    [SerializeField] Sprite iconMorale_poor;
    [SerializeField] Sprite iconMorale_normal;
    [SerializeField] Sprite iconMorale_good;
    [SerializeField] Sprite iconMorale_excellent;

    /// <summary>
    /// Ordered from best to worst condition: entry 0 colors 80 to 100 percent and entry 4 colors
    /// below 20 percent, so SetConditionBar needs at least five entries.
    /// </summary>
    [SerializeField] List<Color> conditionColor;

    [SerializeField] Color normalNameColor;
    [SerializeField] Color injuredNameColor;
    [SerializeField] Color normalHeaderColor;
    [SerializeField] Color resHeaderColor;
    [SerializeField] Material highlightMaterial;
    [SerializeField] Material darkerMaterial;

    /// <summary>
    /// The highlight, default and darker background methods give every image in this list the same
    /// material.
    /// </summary>
    [SerializeField] List<Image> nodeBackground;

    [SerializeField] public GameObject SquadPlayer;

    [SerializeField] public Image HilightTutorial;

    [Header("PlayerFixNode")]
    [SerializeField] TextMeshProUGUI textPos_Fix;
    [SerializeField] TextMeshProUGUI textNo_Fix;
    [SerializeField] TextMeshProUGUI textName_Fix;
    [SerializeField] Image imageHeaderBackground_Fix;
    [SerializeField] UINodeRole uiRole;
    [SerializeField] UINodeSpec uiSpec;

    [Header("PlayerNodeGeneral")]
    [SerializeField] GameObject playerNodeGeneral;
    [SerializeField] Image barCondition_General;
    [SerializeField] Image barConditionHilight_General;
    [SerializeField] TextMeshProUGUI textAge_General;
    [SerializeField] Image imageStat_General;
    [SerializeField] Image imageMorale_General;
    [SerializeField] QualityStarGroup startGroup_General;

    [Header("PlayerNodeStat")]
    [SerializeField] GameObject playerNodeStat;
    [SerializeField] TextMeshProUGUI textMatchedPlay_Stat;
    [SerializeField] TextMeshProUGUI textRuns_Stat;
    [SerializeField] TextMeshProUGUI textWicket_Stat;
    [SerializeField] QualityStarGroup startGroup_Stat;

    [Header("PlayerNodeForm")]
    [SerializeField] GameObject playerNodeForm;
    [SerializeField] TextMeshProUGUI textBatting_Form;
    [SerializeField] TextMeshProUGUI textFielding_Form;
    [SerializeField] TextMeshProUGUI textPhysical_Form;
    [SerializeField] TextMeshProUGUI textForm_Form;
    [SerializeField] QualityStarGroup startGroup_Form;

    [Header("PlayerNodeContract")]
    [SerializeField] GameObject playerNodeContract;
    [SerializeField] Image imageTransfer_Contract;
    [SerializeField] TextMeshProUGUI textYears_Contract;
    [SerializeField] Image imageWarning_Contract;
    [SerializeField] TextMeshProUGUI textWarning_Contract;
    [SerializeField] TextMeshProUGUI textWage_Contract;
    [SerializeField] TextMeshProUGUI textValue_Contract;
    [SerializeField] QualityStarGroup startGroup_Contract;

    [Header("PlayerNodeFame")]
    [SerializeField] GameObject playerNodeFame;
    [SerializeField] GameObject silver_Fame;
    [SerializeField] GameObject gold_Fame;
    [SerializeField] TextMeshProUGUI textFame_Fame;
    [SerializeField] TextMeshProUGUI textFameChange_Fame;
    [SerializeField] TextMeshProUGUI textAge_Fame;
    [SerializeField] QualityStarGroup startGroup_Fame;

    /// <summary>
    /// Holds the last player passed to the public SetData.
    /// </summary>
    [Header("For Check Data")]
    [SerializeField] PlayerData playerdata;

    /// <summary>
    /// Fame thresholds for SetFame: 701 and above shows the gold badge, and 301 to 700 shows the
    /// silver badge.
    /// </summary>
    [Header("Settings")]
    int goldFameValue = 701;
    int silverFameValue = 301;

    /// <summary>
    /// Batting, Fielding and Physical keep the raw group values from the last SetData, not the
    /// percentages shown in the form texts.
    /// </summary>
    public float Batting {
        get;
        private set;
    }

    public float Fielding {
        get;
        private set;
    }

    public float Physical {
        get;
        private set;
    }

    void Start() { }

    /// <summary>
    /// Splits the player's attributes into batting, fielding and physical groups, refreshes the
    /// role and spec widgets from the stored player, then passes everything to the private
    /// overload. From this path the transfer icon is always off, and the retirement flag is true
    /// only when the age equals the retire age, for example 35 and 35.
    /// </summary>
    public void SetData(PlayerData player) {
        playerdata = player;

        QualityUtil.AttributeGrouping(player.Attributes, out var batting, out var fielding, out var physical);
        var stat = player.Stats;

        uiRole.Set(playerdata);
        uiSpec.Set(playerdata);

        SetData(
            pos: player.GetPositionText(null),
            no: player.ShirtNumber,
            firstName: player.FirstName,
            lastName: player.LastName,
            CA: player.CA,
            age: player.Age,
            playerMorale: player.Morale,
            injured: player.IsPlayerInjured,
            percentCondition: Mathf.RoundToInt(player.ConditionInt),
            matchPlayed: stat.MatchesPlayed,
            runs: stat.Runs,
            wicket: stat.WicketsDowned,
            playerBattling: batting,
            playerFielding: fielding,
            playerPhysical: physical,
            playerForm: player.PlayerForm,
            years: player.ContractDuration,
            wage: player.Wage,
            value: player.MarketValue,
            isTransfer: false,
            retireThisYear: player.Age == player.RetireAge,
            fame: player.PlayerFame,
            fameChange: player.PlayerFameChanged
        );
    }

    void SetData(string pos,
                 int no,
                 string firstName,
                 string lastName,
                 float CA,
                 int age,
                 int playerMorale,
                 bool injured,
                 int percentCondition,
                 int matchPlayed,
                 int runs,
                 int wicket,
                 float playerBattling,
                 float playerFielding,
                 float playerPhysical,
                 string playerForm,
                 int years,
                 decimal wage,
                 decimal value,
                 bool isTransfer,
                 bool retireThisYear,
                 int fame,
                 int fameChange) {

        // Reserve rows, whose position text is exactly "RES", get their own header color.
        imageHeaderBackground_Fix.color = pos == "RES" ? resHeaderColor : normalHeaderColor;
        textPos_Fix.text = pos;
        textNo_Fix.text = no.ToString();
        textName_Fix.text = PlayerUtils.FormatName(firstName, lastName, 12);
        startGroup_General.SetQuality(CA);
        startGroup_Stat.SetQuality(CA);
        startGroup_Form.SetQuality(CA);
        startGroup_Contract.SetQuality(CA);
        startGroup_Fame.SetQuality(CA);
        textAge_General.text = age.ToString();
        textAge_Fame.text = age.ToString();
        SetMorale(playerMorale);
        // A contract with one year left, or retirement this year, counts as expiring, so SetStat
        // shows the warning icon instead of the injury or exhaustion icon.
        SetStat(injured, percentCondition, retireThisYear || years == 1f);
        SetConditionBar(percentCondition);
        textMatchedPlay_Stat.text = matchPlayed.ToString();
        textRuns_Stat.text = runs.ToString();
        textWicket_Stat.text = wicket.ToString();
        // The group percentage is divided by 100 before formatting, so a value of 75 reaches the
        // formatter as 0.75.
        textBatting_Form.text = (QualityUtil.GetStatPercentPerGroup(playerBattling) / 100f).FormatRoundedPercent();
        textFielding_Form.text = (QualityUtil.GetStatPercentPerGroup(playerFielding) / 100f).FormatRoundedPercent();
        textPhysical_Form.text = (QualityUtil.GetStatPercentPerGroup(playerPhysical) / 100f).FormatRoundedPercent();
        textForm_Form.text = playerForm;
        Batting = playerBattling;
        Fielding = playerFielding;
        Physical = playerPhysical;
        SetContractYearText(years, retireThisYear);
        textWage_Contract.text = wage.FormatNumberToMillions(false);
        textValue_Contract.text = value.FormatNumberToMillions(false);
        imageTransfer_Contract.enabled = isTransfer;

        SetWarning(years, retireThisYear);
        SetFame(fame, fameChange);
    }

    /// <summary>
    /// Hides all five groups first, then shows only the one for the tab. A tab value without a case
    /// here leaves every group hidden and logs an error.
    /// </summary>
    public void SetShowCurrentPage(TablePage.NodeType tab) {
        playerNodeGeneral.gameObject.SetActive(false);
        playerNodeStat.gameObject.SetActive(false);
        playerNodeForm.gameObject.SetActive(false);
        playerNodeContract.gameObject.SetActive(false);
        playerNodeFame.gameObject.SetActive(false);

        switch (tab) {
            case TablePage.NodeType.General: playerNodeGeneral.gameObject.SetActive(true); break;
            case TablePage.NodeType.Stats: playerNodeStat.gameObject.SetActive(true); break;
            case TablePage.NodeType.Contract: playerNodeContract.gameObject.SetActive(true); break;
            case TablePage.NodeType.Fame: playerNodeFame.gameObject.SetActive(true); break;
            default:
                Debug.LogError("SquadPlayerNode: not supported TablePage.NodeType: " + tab);
                break;
        }
    }

    public void SetHilightBackground() {
        foreach (var background in nodeBackground)
            background.material = highlightMaterial;
    }

    /// <summary>
    /// A null material makes each image fall back to its default UI material.
    /// </summary>
    public void SetDefaultBackground() {
        foreach (var background in nodeBackground)
            background.material = null;
    }

    public void SetDarkerBackground() {
        foreach (var background in nodeBackground)
            background.material = darkerMaterial;
    }

    /// <summary>
    /// Retirement forces the full warning icon. Otherwise the icon shows for two years or fewer:
    /// exactly 2 uses the pre-warning sprite and 1 or less the warning sprite. At 3 or more the
    /// icon is hidden and its sprite is left as it was.
    /// </summary>
    void SetWarning(int years, bool retireThisSeason) {
        if (retireThisSeason) {
            imageWarning_Contract.gameObject.SetActive(true);
            imageWarning_Contract.sprite = iconWarning;
            return;
        }

        imageWarning_Contract.gameObject.SetActive(years <= 2);
        if (years == 2) {
            imageWarning_Contract.sprite = iconPreWarning;
        } else if (years <= 1) {
            imageWarning_Contract.sprite = iconWarning;
        }
    }

    /// <summary>
    /// The icon follows a priority of expiring contract, then injury, then exhaustion. The name is
    /// colored by injury before that, so an injured player with an expiring contract still gets the
    /// injured name color while the icon shows the warning. For example, a player who is not
    /// injured and has 25 percent condition shows the exhaust icon; at 30 percent the icon is
    /// hidden.
    /// </summary>
    void SetStat(bool injured, float percentCondition, bool contractExpireThisSeason) {
        textName_Fix.color = injured ? injuredNameColor : normalNameColor;

        if (contractExpireThisSeason) {
            imageStat_General.enabled = true;
            imageStat_General.sprite = iconWarning;
            return;
        }

        imageStat_General.enabled = injured;
        // The injury sprite is set even while the image is hidden, so the exhaustion check below
        // can replace it.
        imageStat_General.sprite = iconInjury;

        if (!imageStat_General.enabled && percentCondition < 30) {
            imageStat_General.enabled = true;
            imageStat_General.sprite = iconExhaust;
        }
    }

    /// <summary>
    /// Retirement replaces the stored duration with 1, which matches the expiring-contract rule in
    /// SetStat and SetWarning.
    /// </summary>
    void SetContractYearText(int contractYear, bool retireThisYear) {
        if (retireThisYear) {
            textYears_Contract.text = "1";
            return;
        }

        textYears_Contract.text = contractYear.ToString();
    }

    /// <summary>
    /// The fill is the percentage divided by 100, so 45 gives a 0.45 fill in both bars and takes
    /// conditionColor[2]. Only the main bar is recolored, and a value outside 0 to 100 keeps
    /// whatever color the bar already had.
    /// </summary>
    void SetConditionBar(float percentCondition) {
        var percentBarCondition = (percentCondition / 100f);
        barCondition_General.fillAmount = percentBarCondition;
        barConditionHilight_General.fillAmount = percentBarCondition;

        if (percentCondition >= 0 && percentCondition < 20f) {
            barCondition_General.color = conditionColor[4];
        } else if (percentCondition >= 20f && percentCondition < 40f) {
            barCondition_General.color = conditionColor[3];
        } else if (percentCondition >= 40f && percentCondition < 60f) {
            barCondition_General.color = conditionColor[2];
        } else if (percentCondition >= 60f && percentCondition < 80f) {
            barCondition_General.color = conditionColor[1];
        } else if (percentCondition >= 80f && percentCondition <= 100f) {
            barCondition_General.color = conditionColor[0];
        }
    }

    /// <summary>
    /// The bounds are exclusive: 81 and above is excellent, 61 to 80 good, 41 to 60 normal and 21
    /// to 40 poor. 20 or below, negatives included, is super poor.
    /// </summary>
    void SetMorale(int morale) {
        if (morale > 80) {
            imageMorale_General.sprite = iconMorale_excellent;
        } else if (morale > 60) {
            imageMorale_General.sprite = iconMorale_good;
        } else if (morale > 40) {
            imageMorale_General.sprite = iconMorale_normal;
        } else if (morale > 20) {
            imageMorale_General.sprite = iconMorale_poor;
        } else {
            imageMorale_General.sprite = iconMorale_superpoor;
        }
    }

    /// <summary>
    /// Gold and silver are exclusive, so at most one badge is visible; a fame of 700 shows silver
    /// and 701 shows gold.
    /// </summary>
    void SetFame(int fame, int fameChange) {
        if (fame >= goldFameValue) {
            gold_Fame.SetActive(true);
            silver_Fame.SetActive(false);
        } else if (fame >= silverFameValue) {
            gold_Fame.SetActive(false);
            silver_Fame.SetActive(true);
        } else {
            gold_Fame.SetActive(false);
            silver_Fame.SetActive(false);
        }

        textFame_Fame.text = $"{fame}";

        // Zero gets an explicit ±0 and positive values get a plus sign; negative values already
        // carry their minus sign from the integer.
        if (fameChange == 0) {
            textFameChange_Fame.text = $"±0";
        } else if (fameChange > 0) {
            textFameChange_Fame.text = $"+{fameChange}";
        } else {
            textFameChange_Fame.text = $"{fameChange}";
        }
    }

}
