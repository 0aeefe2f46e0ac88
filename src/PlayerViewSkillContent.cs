/*
 * Fills a player's skill panel. Start writes localized titles into the serialized labels once, and
 * callers then push values in through the public setters. SetSkillsNode and SetAverageNode fill
 * whatever row they are given by looking up named children, so one method serves every skill or
 * average row. The three tooltip panels follow one rule: each toggle method flips its own panel
 * and closes the other two, so at most one is open at a time. OnDisable closes all three.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerViewSkillContent : MonoBehaviour
{
    [SerializeField] private RectTransform battingGroup;
    [SerializeField] private RectTransform dexterityGroup;
    [SerializeField] private RectTransform decisionMakingGroup;
    [SerializeField] private RectTransform anticipationGroup;
    [SerializeField] private RectTransform battingCreativityGroup;

    [SerializeField] private RectTransform bowlingGroup;
    [SerializeField] private RectTransform catchingGroup;
    [SerializeField] private RectTransform divingGroup;
    [SerializeField] private RectTransform bowlCreativityGroup;
    [SerializeField] private RectTransform fieldingReactionGroup;

    [SerializeField] private RectTransform strengthGroup;
    [SerializeField] private RectTransform speedGroup;
    [SerializeField] private RectTransform staminaGroup;
    [SerializeField] private RectTransform physicalReactionGroup;
    [SerializeField] private RectTransform communicationGroup;

    [SerializeField] private RectTransform battingAverageGroup;
    [SerializeField] private RectTransform fieldingAverageGroup;
    [SerializeField] private RectTransform physicalAverageGroup;

    /// <summary>
    /// Background tints that SetSkillsNode applies to a row: enabledColor when the skill is active,
    /// disableColor otherwise.
    /// </summary>
    [SerializeField] private Color disableColor;
    [SerializeField] private Color enabledColor;

    [SerializeField] private TextMeshProUGUI battingTooltipText;
    [SerializeField] private TextMeshProUGUI fieldingTooltipText;
    [SerializeField] private TextMeshProUGUI phymentalTooltipText;

    /// <summary>
    /// Tooltip panels shown and hidden by the Toggle methods and hidden again in OnDisable; their
    /// text comes from the matching Set...TooltipText method.
    /// </summary>
    [SerializeField] private RectTransform battingTooltipGroup;
    [SerializeField] private RectTransform fieldingTooltipGroup;
    [SerializeField] private RectTransform phyMentalTooltipGroup;
    
    /// <summary>
    /// Title labels that PrepareLocalization fills once from Start; labels it does not assign keep
    /// whatever text the prefab holds.
    /// </summary>
    [SerializeField] private Text keyAttributesHeader;
    [SerializeField] private Text battingHeaderTitle;
    [SerializeField] private Text battingSkillTitle;
    [SerializeField] private Text dexteritySkillTitle;
    [SerializeField] private Text decisionMakingSkillTitle;
    [SerializeField] private Text anticipationSkillTitle;
    [SerializeField] private Text battingCreativitySkillTitle;
    [SerializeField] private Text fieldingHeaderTitle;
    [SerializeField] private Text bowlingSkillTitle;
    [SerializeField] private Text catchingSkillTitle;
    [SerializeField] private Text divingSkillTitle;
    [SerializeField] private Text bowlCreativitySkillTitle;
    [SerializeField] private Text throwingSkillTitle;
    [SerializeField] private Text physicalHeaderTitle;
    [SerializeField] private Text strengthSkillTitle;
    [SerializeField] private Text speedSkillTitle;
    [SerializeField] private Text staminaSkillTitle;
    [SerializeField] private Text reactionSkillTitle;
    [SerializeField] private Text communicationSkillTitle;
    [SerializeField] private Text avgBattlingTitle;
    [SerializeField] private Text avgFieldingTitle;
    [SerializeField] private Text avgPhysicalTitle;
    #region MonoBehaviour

    private void Start()
    {
        PrepareLocalization();
    }

    /// <summary>
    /// Hides every tooltip when the panel is disabled, so none of them is still open the next time
    /// the panel is shown.
    /// </summary>
    private void OnDisable()
    {
        battingTooltipGroup.gameObject.SetActive(false);
        fieldingTooltipGroup.gameObject.SetActive(false);
        phyMentalTooltipGroup.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fetches the localization singleton once and writes each title from its menu key; it runs
    /// from Start, so a language change afterwards is not picked up here.
    /// </summary>
    private void PrepareLocalization()
    {
        LocalizationManager languageManager = Singleton<LocalizationManager>.Instance;

        keyAttributesHeader.text = languageManager.GetText(LocalizationKeys.Menu.key_attributes);
        battingSkillTitle.text = languageManager.GetText(LocalizationKeys.Menu.batting_skill);
        dexteritySkillTitle.text = languageManager.GetText(LocalizationKeys.Menu.dexterity);
        decisionMakingSkillTitle.text = languageManager.GetText(LocalizationKeys.Menu.decision_making);
        anticipationSkillTitle.text = languageManager.GetText(LocalizationKeys.Menu.anticipation);
        battingCreativitySkillTitle.text = languageManager.GetText(LocalizationKeys.Menu.batting_creativity);
        bowlingSkillTitle.text = languageManager.GetText(LocalizationKeys.Menu.bowling);
        catchingSkillTitle.text = languageManager.GetText(LocalizationKeys.Menu.catching);
        divingSkillTitle.text = languageManager.GetText(LocalizationKeys.Menu.diving);
        bowlCreativitySkillTitle.text = languageManager.GetText(LocalizationKeys.Menu.bowl_creativity);
        throwingSkillTitle.text = languageManager.GetText(LocalizationKeys.Menu.throwing);
        strengthSkillTitle.text = languageManager.GetText(LocalizationKeys.Menu.strength);
        speedSkillTitle.text = languageManager.GetText(LocalizationKeys.Menu.speed);
        staminaSkillTitle.text = languageManager.GetText(LocalizationKeys.Menu.stamina);
        reactionSkillTitle.text = languageManager.GetText(LocalizationKeys.Menu.reaction);
        communicationSkillTitle.text = languageManager.GetText(LocalizationKeys.Menu.communication);
        // All three average labels take the same key, so they always show identical text.
        avgBattlingTitle.text = languageManager.GetText(LocalizationKeys.Menu.avg);
        avgFieldingTitle.text = languageManager.GetText(LocalizationKeys.Menu.avg);
        avgPhysicalTitle.text = languageManager.GetText(LocalizationKeys.Menu.avg);
    }
    #endregion

    #region public function
    void Update()
    {

    }
    /// <summary>
    /// Builds the tooltip from two localized templates. The first gets the player name as argument
    /// 0 and the percent as argument 1; the second gets the raw quality as argument 0. A template
    /// that refers to an index past its arguments makes string.Format throw FormatException.
    /// </summary>
    public void SetBattingTooltipText(string playerName, float battingQualityPercent, float battingQuality)
    {
        string text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Player.quality_batting_percent);
        string desc1 = string.Format(text, playerName, battingQualityPercent);
        text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Player.quality_batting_number);
        string desc2 = string.Format(text, battingQuality);

        // The two sentences are joined with a single space into one label.
        battingTooltipText.text = desc1 + " " + desc2;
    }

    /// <summary>
    /// Works like SetBattingTooltipText but uses the fielding keys and the fielding label.
    /// </summary>
    public void SetFieldingTooltipText(string playerName, float fieldingQualityPercent, float fieldingQuality)
    {
        string text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Player.quality_fielding_percent);
        string desc1 = string.Format(text, playerName, fieldingQualityPercent);
        text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Player.quality_fielding_number);
        string desc2 = string.Format(text, fieldingQuality);

        fieldingTooltipText.text = desc1 + " " + desc2;
    }
    /// <summary>
    /// Works like SetBattingTooltipText but uses the physical keys and the physical/mental label.
    /// </summary>
    public void SetPhyMentalTooltipText(string playerName, float phyQualityPercent, float phyQuality)
    {
        string text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Player.quality_physic_percent);
        string desc1 = string.Format(text, playerName, phyQualityPercent);
        text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Player.quality_physic_number);
        string desc2 = string.Format(text, phyQuality);

        phymentalTooltipText.text = desc1 + " " + desc2;
    }

    /// <summary>
    /// Flips the batting tooltip and closes the other two. Calling it twice in a row opens and then
    /// closes the batting panel.
    /// </summary>
    public void ToggleBattingTooltipGroup()
    {
        // activeSelf is read before the other panels are closed, so the flip depends only on this
        // panel's own state.
        battingTooltipGroup.gameObject.SetActive(!battingTooltipGroup.gameObject.activeSelf);
        fieldingTooltipGroup.gameObject.SetActive(false);
        phyMentalTooltipGroup.gameObject.SetActive(false);
    }

    public void ToggleFieldingTooltipGroup()
    {
        fieldingTooltipGroup.gameObject.SetActive(!fieldingTooltipGroup.gameObject.activeSelf);
        battingTooltipGroup.gameObject.SetActive(false);
        phyMentalTooltipGroup.gameObject.SetActive(false);
    }

    public void TogglePhyMentalTooltipGroup()
    {
        phyMentalTooltipGroup.gameObject.SetActive(!phyMentalTooltipGroup.gameObject.activeSelf);
        battingTooltipGroup.gameObject.SetActive(false);
        fieldingTooltipGroup.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills one skill row passed in by the caller. The row must have children named "SkillName"
    /// and "SkillPercent" that carry Text, a child named "Header", and an Image on the row itself.
    /// Otherwise Find or GetComponent returns null and the next access throws.
    /// </summary>
    public void SetSkillsNode(RectTransform skillNode, string skillName, float percent, bool isActive)
    {
        skillNode.Find("SkillName").GetComponent<Text>().text = skillName;
        skillNode.Find("SkillPercent").GetComponent<Text>().text = percent.FormatPercent1Point();
        // The header shows and the tint is chosen from the same flag, so an inactive row has no
        // header and uses disableColor.
        skillNode.Find("Header").gameObject.SetActive(isActive);
        skillNode.GetComponent<Image>().color = isActive ? enabledColor : disableColor;
    }

    /// <summary>
    /// Fills an average row through the nested path "AverageValue/…". The percent goes through the
    /// same formatter as the skill rows.
    /// </summary>
    public void SetAverageNode(RectTransform averageNode, float percent, float point)
    {
        averageNode.Find("AverageValue/AveragePercent").GetComponent<Text>().text = percent.FormatPercent1Point();
        // The raw point value is wrapped in parentheses with default float formatting, so 72.5
        // shows as "(72.5)".
        averageNode.Find("AverageValue/AveragePoint").GetComponent<Text>().text = string.Format("({0})", point);
    }
    #endregion
}
