/*
 * Fills one row of the squad table from a PlayerData. The row has fixed header fields (position or
 * order, shirt number, shortened name and wicketkeeper icon) and five detail sections: general,
 * stats, form, contract and fame. SetShowCurrentPage chooses which section is visible. SetData
 * stores the player and calls DisplayData, which fills every section at once through small helpers
 * that map condition, morale, contract years and fame to sprites, colors and text by threshold.
 * Clicking the row opens a player view popup for the stored player, and closing the popup reports
 * that player to SquadEventController. Callers switch the background materials and play the show
 * and hide animations.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SquadPlayerNode : PlayerNode
{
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
    /// Needs five colors ordered best to worst: index 0 covers condition 80–100, down to index 4
    /// for 0–19.
    /// </summary>
    [SerializeField] List<Color> conditionColor;
    [SerializeField] Color normalNameColor;
    [SerializeField] Color injuredNameColor;
    [SerializeField] Color normalHeaderColor;
    [SerializeField] Color resHeaderColor;

    /// <summary>
    /// These materials are applied to every nodeBackground image by the highlight and darker
    /// setters; SetDefaultBackground sets null, so the images fall back to the default UI material.
    /// </summary>
    [SerializeField] Material highlightMaterial;
    [SerializeField] Material darkerMaterial;

    [SerializeField] List<Image> nodeBackground;

    [SerializeField] Button playerNodeBtn;

    [SerializeField] Animator animator;
    [SerializeField] public GameObject SquadPlayer;
    [SerializeField] public Image HilightTutorial;

    //---------------------------------
    [Header("PlayerFixNode")]

    [SerializeField]
    TextMeshProUGUI textPos_Fix;

    [SerializeField]
    TextMeshProUGUI textNo_Fix;

    [SerializeField]
    TextMeshProUGUI textName_Fix;

    [SerializeField]
    Image captainIcon;

    [SerializeField]
    Image wicketkeepIcon;

    [SerializeField]
    Image imageHeaderBackground_Fix;

    [SerializeField]
    UINodeRole uiRole;

    [SerializeField]
    UINodeSpec uiSpec;

    //---------------------------------
    [Header("PlayerNodeGeneral")]

    [SerializeField]
    GameObject playerNodeGeneral;

    [SerializeField]
    Image barCondition_General;

    [SerializeField]
    Image barConditionHilight_General;

    [SerializeField]
    TextMeshProUGUI textAge_General;

    [SerializeField]
    Image imageStat_General;

    [SerializeField]
    Image imageMorale_General;

    [SerializeField]
    QualityStarGroup startGroup_General;

    //------------------------------------
    [Header("PlayerNodeStat")]

    [SerializeField]
    GameObject playerNodeStat;

    [SerializeField]
    TextMeshProUGUI textMatchedPlay_Stat;

    [SerializeField]
    TextMeshProUGUI textRuns_Stat;

    [SerializeField]
    TextMeshProUGUI textWicket_Stat;

    [SerializeField]
    QualityStarGroup startGroup_Stat;

    //------------------------------------
    [Header("PlayerNodeForm")]

    [SerializeField]
    GameObject playerNodeForm;

    [SerializeField]
    TextMeshProUGUI textBatting_Form;

    [SerializeField]
    TextMeshProUGUI textFielding_Form;

    [SerializeField]
    TextMeshProUGUI textPhysical_Form;

    [SerializeField]
    TextMeshProUGUI textForm_Form;

    [SerializeField]
    QualityStarGroup startGroup_Form;

    //------------------------------------
    [Header("PlayerNodeContract")]

    [SerializeField]
    GameObject playerNodeContract;

    [SerializeField]
    Image imageTransfer_Contract;

    [SerializeField]
    TextMeshProUGUI textYears_Contract;

    [SerializeField]
    Image imageWarning_Contract;

    [SerializeField]
    TextMeshProUGUI textWarning_Contract;

    [SerializeField]
    TextMeshProUGUI textWage_Contract;

    [SerializeField]
    TextMeshProUGUI textValue_Contract;

    [SerializeField]
    QualityStarGroup startGroup_Contract;

    //------------------------------------
    [Header("PlayerNodeFame")]

    [SerializeField]
    GameObject playerNodeFame;

    [SerializeField]
    GameObject silver_Fame;

    [SerializeField]
    GameObject gold_Fame;

    [SerializeField]
    TextMeshProUGUI textFame_Fame;

    [SerializeField]
    TextMeshProUGUI textFameChange_Fame;

    [SerializeField]
    TextMeshProUGUI textAge_Fame;

    [SerializeField]
    QualityStarGroup startGroup_Fame;

	//------------------------------------
	[Header("For Check Data")]

    [SerializeField]
    public PlayerData playerdata;

	//------------------------------------

    [Header("Settings")]
    int goldFameValue = 701;
    /// <summary>
    /// Fame thresholds together with goldFameValue: 701 and up shows gold, 301 to 700 shows silver,
    /// and below 301 shows neither.
    /// </summary>
    int silverFameValue = 301;
    /// <summary>
    /// Group values from QualityUtil.AttributeGrouping for the last displayed player, stored before
    /// the percent conversion that the form section shows.
    /// </summary>
    public float Batting { get; private set; }
    public float Fielding { get; private set; }
    public float Physical { get; private set; }

    private void Start()
    {
        // The popup reads playerdata when the row is clicked, so it shows the player from the
        // latest SetData. The close callback hands that same player to SquadEventController.
        playerNodeBtn.onClick.AddListener(() =>
        {
			BasePopup popup = UIManager.inst.SpawnPopup("PlayerViewPopup");
           
            PlayerViewPopup viewpopup = popup.GetComponent<PlayerViewPopup>();
			viewpopup.LoadPlayerData(playerdata, Singleton<UserManager>.Instance.ClubData.ID, false, false, false, true);
			viewpopup.SetOnClosedCallback(() =>
			{
				SquadEventController.CheckPlayerDataDetail(playerdata);
			});
		});
    }

    public void SetData(PlayerData player)
    {
        // Kept for the click popup; uiRole and uiSpec are filled from it before the rest of the
        // row.
        playerdata = player;
        float batting, fielding, physical;
        QualityUtil.AttributeGrouping(player.Attributes, out batting, out fielding, out physical);
        PlayerStatistics stat = player.Stats;
        uiRole.Set(playerdata);
        uiSpec.Set(playerdata);

        DisplayData(playerdata);
    }

    private void DisplayData(PlayerData data)
    {
        // Rows whose position text is RES get the reserve header color; all others get the normal
        // one.
        imageHeaderBackground_Fix.color = data.GetPositionText() == "RES" ? resHeaderColor : normalHeaderColor;
        textPos_Fix.text = data.GetBattingOrderOrRule();
        textNo_Fix.text = data.ShirtNumber.ToString();
        // PlayerUtils shortens the name to a limit of 12 so it fits the fixed column.
        textName_Fix.text = PlayerUtils.FormatName(data.FirstName, data.LastName, 12);
        wicketkeepIcon.gameObject.SetActive(data.IsWicketKeeper());
        // The captain icon is hidden on every row this method fills.
        captainIcon.gameObject.SetActive(false);
        
        // Each of the five sections has its own star group, and all are set from CA, so switching
        // tabs shows the same rating.
        startGroup_General.SetQuality(data.CA);
        startGroup_Stat.SetQuality(data.CA);
        startGroup_Form.SetQuality(data.CA);
        startGroup_Contract.SetQuality(data.CA);
        startGroup_Fame.SetQuality(data.CA);
        
        textAge_General.text = data.Age.ToString();
        textAge_Fame.text = data.Age.ToString();

        SetMorale(data.Morale);
        // The third argument marks a contract that ends this season: the player is at retirement
        // age or has one contract year left. Condition is rounded to a whole number before the
        // status icon and the bar both use it.
        SetStat(data.IsPlayerInjured, Mathf.RoundToInt((float)data.ConditionInt), data.Age == data.RetireAge || data.ContractDuration == 1);
        SetConditionBar(Mathf.RoundToInt((float)data.ConditionInt));

        textMatchedPlay_Stat.text = data.Stats.MatchesPlayed.ToString();
        textRuns_Stat.text = data.Stats.Runs.ToString();
        textWicket_Stat.text = data.Stats.WicketsDowned.ToString();
        
        float batting, fielding, physical;
        QualityUtil.AttributeGrouping(data.Attributes, out batting, out fielding, out physical);
        // The group percent is divided by 100 before FormatRoundedPercent, so a value of 73
        // becomes 0.73.
        textBatting_Form.text = (QualityUtil.GetStatPercentPerGroup(batting) / 100f).FormatRoundedPercent();
        textFielding_Form.text = (QualityUtil.GetStatPercentPerGroup(fielding) / 100f).FormatRoundedPercent();
        textPhysical_Form.text = (QualityUtil.GetStatPercentPerGroup(physical) / 100f).FormatRoundedPercent();
        textForm_Form.text = data.PlayerForm;

        Batting = batting;
        Fielding = fielding;
        Physical = physical;

        // Retirement age overrides the contract length here: the years show as 1 and the warning
        // uses the full warning icon.
        SetContractYearText(data.ContractDuration, data.Age == data.RetireAge);
        textWage_Contract.text = data.Wage.FormatNumberToMillions(zero: false);
        textValue_Contract.text = data.MarketValue.FormatNumberToMillions(zero: false);
        // The transfer icon stays hidden on every row this method fills.
        imageTransfer_Contract.enabled = false;
        SetWarning(data.ContractDuration, data.Age == data.RetireAge);

        SetFame(data.PlayerFame, data.PlayerFameChanged);
    }

    /// <summary>
    /// Hides all five sections, then reveals the one for the tab. Any other tab value logs an error
    /// and leaves every section hidden.
    /// </summary>
    public void SetShowCurrentPage(TablePage.NodeType tab)
    {
        playerNodeGeneral.gameObject.SetActive(false);
        playerNodeStat.gameObject.SetActive(false);
        playerNodeForm.gameObject.SetActive(false);
        playerNodeContract.gameObject.SetActive(false);
        playerNodeFame.gameObject.SetActive(false);

        switch (tab)
        {
            case TablePage.NodeType.General:
                playerNodeGeneral.gameObject.SetActive(true);
                break;
            case TablePage.NodeType.Stats:
                playerNodeStat.gameObject.SetActive(true);
                break;
            case TablePage.NodeType.Contract:
                playerNodeContract.gameObject .SetActive(true);
                break;
            case TablePage.NodeType.Fame:
                playerNodeFame.gameObject.SetActive(true);
                break;
            default:
                Debug.LogError("SquadPlayerNode: not supported TablePage.NodeType: " + tab);
                break;
        }
    }

    public void SetHilightBackground()
    {
        foreach (Image image in nodeBackground)
        {
            image.material = highlightMaterial;
        }
    }

    public void SetDefaultBackground()
    {
        foreach (Image image in nodeBackground)
        {
            image.material = null;
        }
    }

    public void SetDarkerBackground()
    {
        foreach (var image in nodeBackground)
        {
            image.material = darkerMaterial;
        }
    }

    /// <summary>
    /// Skipped while the animator's own GameObject is inactive; the same check guards
    /// HideAnimation.
    /// </summary>
    public void PlayAnimation()
    {
        if (animator.gameObject.activeSelf)
        {
            animator.Play("Show");
        }
    }

    public void HideAnimation()
    {
        if (animator.gameObject.activeSelf)
        {
            animator.Play("Hide");
        }
    }

    /// <summary>
    /// Retirement always shows iconWarning. Otherwise the icon shows for two years or fewer:
    /// exactly 2 gives the pre-warning and 1 or less gives the warning, while 3 or more hides it
    /// and leaves its last sprite in place.
    /// </summary>
    void SetWarning(int years, bool retireThisSeason)
    {
        if (retireThisSeason)
        {
            imageWarning_Contract.gameObject.SetActive(true);
            imageWarning_Contract.sprite = iconWarning;
        }
        else
        {
            imageWarning_Contract.gameObject.SetActive(years <= 2);
            if (years == 2)
            {
                imageWarning_Contract.sprite = iconPreWarning;
            }
            else if (years <= 1)
            {
                imageWarning_Contract.sprite = iconWarning;
            }
        }
    }

    /// <summary>
    /// Icon priority: a contract ending this season shows the warning, then injury, then exhaustion
    /// below condition 30. Example: a healthy player at condition 25 gets iconExhaust, while at 30
    /// no icon shows. The name color follows injury whatever icon is shown.
    /// </summary>
    void SetStat(bool injured, float percentCondition, bool contractExpireThisSeason)
    {
        textName_Fix.color = injured ? injuredNameColor : normalNameColor;

        if (contractExpireThisSeason)
        {
            imageStat_General.enabled = true;
            imageStat_General.sprite = iconWarning;
        }
        else
        {
            imageStat_General.enabled = injured;
            // The injury sprite is assigned even when the image stays hidden, so the exhaustion
            // check below tests enabled, not the sprite.
            imageStat_General.sprite = iconInjury;

            if (!imageStat_General.enabled && percentCondition < 30f)
            {
                imageStat_General.enabled = true;
                imageStat_General.sprite = iconExhaust;
            }
        }
    }

    /// <summary>
    /// A retiring player shows 1 year, whatever the contract duration is.
    /// </summary>
    void SetContractYearText(int contractYear, bool retireThisYear)
    {
        if (retireThisYear)
        {
            textYears_Contract.text = "1";
        }
        else
        {
            textYears_Contract.text = contractYear.ToString();
        }
    }

    /// <summary>
    /// The fill is condition divided by 100; for example, 45 fills 0.45 and picks
    /// conditionColor[2]. Values outside 0–100 match no band, so the bar keeps its previous color.
    /// </summary>
    void SetConditionBar(float percentCondition)
    {
        float curConditionLevel = 0;

        curConditionLevel = percentCondition / 100f;

        barCondition_General.fillAmount = curConditionLevel;
        barConditionHilight_General.fillAmount = curConditionLevel;

        // Each band includes its lower bound and excludes its upper bound, except the top band,
        // which also includes 100.
        if (percentCondition >= 0 && percentCondition < 20)
        {
            barCondition_General.color = conditionColor[4];
        }
        else if (percentCondition >= 20 && percentCondition < 40)
        {
            barCondition_General.color = conditionColor[3];
        }
        else if (percentCondition >= 40 && percentCondition < 60)
        {
            barCondition_General.color = conditionColor[2];
        }
        else if (percentCondition >= 60 && percentCondition < 80)
        {
            barCondition_General.color = conditionColor[1];
        }
        else if (percentCondition >= 80 && percentCondition <= 100)
        {
            barCondition_General.color = conditionColor[0];
        }
    }

    /// <summary>
    /// Each band excludes its lower edge: 81 and up is excellent, 61–80 good, 41–60 normal and
    /// 21–40 poor. 20 or less, negatives included, is superpoor.
    /// </summary>
    void SetMorale(int morale)
    {
        if( morale > 80)
        {
            imageMorale_General.sprite = iconMorale_excellent;
        }
        else if (morale > 60)
        {
            imageMorale_General.sprite = iconMorale_good;
        }
        else if (morale > 40)
        {
            imageMorale_General.sprite = iconMorale_normal;
        }
        else if (morale > 20)
        {
            imageMorale_General.sprite = iconMorale_poor;
        }
        else
        {
            imageMorale_General.sprite = iconMorale_superpoor;
        }
    }

    /// <summary>
    /// The gold and silver badges never show together; below the silver threshold both are hidden.
    /// </summary>
    void SetFame(int fame, int fameChange)
    {
        if(fame >= goldFameValue)
        {
            gold_Fame.SetActive(true);
            silver_Fame.SetActive(false);
        }
        else if (fame >= silverFameValue)
        {
            gold_Fame.SetActive(false);
            silver_Fame.SetActive(true);
        }
        else
        {
            gold_Fame.SetActive(false);
            silver_Fame.SetActive(false);
        }

        textFame_Fame.text = fame.ToString();

        // The change text always carries a sign: ±0 for no change and a plus prefix for gains,
        // while losses keep the minus that ToString gives.
        if (fameChange == 0)
        {
            textFameChange_Fame.text = "±0";
        }
        else if (fameChange > 0)
        {
            textFameChange_Fame.text = string.Format("+{0}", fameChange);
        }
        else
        {
            textFameChange_Fame.text = fameChange.ToString();
        }
    }
}
