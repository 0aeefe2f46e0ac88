/*
 * Drives one tactic's dropdown: Init fills it with localized labels for the enum values in
 * optionsList, a user pick is stored through TacticPage.SetNewSelectedTactic, and
 * SetSelectedOption shows a saved choice by its option name. dropdown.value and the option
 * property hold the current choice, and UpdateText recomputes option, the row labels, the title
 * and the info text from it. Static tables map enum values to the tactic names and option strings
 * used in saved data and to localization key parts. Init must fill the dropdown first, so
 * SetSelectedOption calls it itself in case Start has not run yet.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class TacticOption : MonoBehaviour {
    [SerializeField]
    private TextMeshProUGUI textTitle;
    [SerializeField]
    private TMP_Dropdown dropdown;
    [SerializeField]
    private TextMeshProUGUI textInfo;
    [SerializeField]
    private TacticList tacticName;
    [SerializeField]
    private List<TacticOptions> optionsList;
    [SerializeField]
    private RectTransform infoButton;
    [SerializeField]
    private RectTransform tooltipPos;

    /// <summary>
    /// Set once Init has filled the dropdown; OnEnable skips UpdateText until then.
    /// </summary>
    private bool isInit;

    public enum TacticList {
        TossDecision,
        BattingMentality,
        BowlingMentality,
        FieldingMentality,
        VerticalAngle,
        BattingStyle,
        BattingDirection,
        RunningMental,
        BowlingStyle,
        FirstInningPlay,
    }

    [SerializeField]
    public TacticList TacticNameget {
        get { return tacticName; }
        private set { tacticName = value; }
    }

    [SerializeField]
    public List<TacticOptions> OptionsList {
        get { return optionsList; }
        private set { optionsList = value; }
    }

    /// <summary>
    /// Enum value of the row currently selected, refreshed by Init and UpdateText.
    /// </summary>
    [SerializeField]
    public TacticOptions option { get; private set; }

    public enum TacticOptions {
        Random,
        Bat,
        Bowl,
        VeryOffensive,
        Offensive,
        Normal,
        Defensive,
        VeryDefensive,
        Running,
        High,
        Medium,
        Low,
        Aggressive,
        Neutral,
        OnDrive,
        HookAndPullShots,
        CutShots,
        PaceBowling,
        SpinBowling,
        BatsFirst,
        BowlFirst,
    }

    /// <summary>
    /// Passed to the dictionaries below so their enum keys compare by plain value.
    /// </summary>
    private class TacticComparer : IEqualityComparer<TacticList> {
        public bool Equals(TacticList x, TacticList y) {
            return x == y;
        }

        public int GetHashCode(TacticList obj) {
            return obj.GetHashCode();
        }
    }

    private class TacticOptionComparer : IEqualityComparer<TacticOptions> {
        public bool Equals(TacticOptions x, TacticOptions y) {
            return x == y;
        }

        public int GetHashCode(TacticOptions obj) {
            return obj.GetHashCode();
        }
    }

    private void Start() {
        Init();
        UpdateText();
        // Relabels the rows and texts whenever the language changes; this handler is removed in
        // OnDestroy.
        Singleton<LocalizationManager>.Instance.OnLanguageChange += UpdateText;
        dropdown.onValueChanged.AddListener(OnValueChange);
    }

    /// <summary>
    /// Refreshes on each enable after the first; the first refresh is done by Start.
    /// </summary>
    private void OnEnable() {
        if (isInit) {
            UpdateText();
        }
    }

    /// <summary>
    /// Hides the tooltip anchor object when this option goes inactive.
    /// </summary>
    private void OnDisable() {
        tooltipPos.gameObject.SetActive(false);
    }

    private void OnDestroy() {
        Singleton<LocalizationManager>.Instance.OnLanguageChange -= UpdateText;
    }

    /// <summary>
    /// Each label comes from two lookups, enum to OptionKeyMapping string and then that string to a
    /// localization key, e.g. VeryOffensive to "Very Offensive" to its key in the table. An entry
    /// missing from either table throws KeyNotFoundException, and an empty optionsList makes the
    /// index-0 read below throw.
    /// </summary>
    private void Init() {
        if (isInit) {
            return;
        }

        var localizationKeys = LocalizationKeys.Sqaud.tacticOptionNameToLocalizationKey;
        dropdown.ClearOptions();
        var newOption = new List<string>(optionsList.Count);

        for (var i = 0; i < optionsList.Count; i++) {
            var option = optionsList[i];
            var optionKey = OptionKeyMapping[option];
            newOption.Add(Singleton<LocalizationManager>.Instance.GetText(localizationKeys[optionKey]));
        }

        dropdown.AddOptions(newOption);
        // Starts on the first row; any saved choice is applied afterwards by SetSelectedOption.
        dropdown.value = 0;
        this.option = optionsList[this.dropdown.value];

        isInit = true;
    }

    /// <summary>
    /// Stores the picked row under this tactic's id as its OptionKeyMapping string, so with
    /// optionsList [Offensive, Normal, Defensive], index 1 stores "Normal". If no tactic data has
    /// the mapped name, tactic stays Guid.Empty and is still passed on. Only the four tactics in
    /// TacticMapping can be looked up; any other tactic throws KeyNotFoundException.
    /// </summary>
    public void OnValueChange(int selectedItem) {
        var tacticDataName = TacticMapping[tacticName];
        Guid tactic;
        var result = TacticPage.TryGetNewTacticGuid(tacticDataName, out tactic);

        var optionType = optionsList[selectedItem];
        var optionName = OptionKeyMapping[optionType];

        TacticPage.SetNewSelectedTactic(tactic, optionName);

        print("OnValueChange " + selectedItem);
        UpdateText();
    }

    /// <summary>
    /// Matches optionName against each row's OptionKeyMapping string; for example, "Very Defensive"
    /// in [VeryOffensive, Offensive, Normal, Defensive, VeryDefensive] gives index 4. No match
    /// throws, with the option and title in the message.
    /// </summary>
    public void SetSelectedOption(string optionName) {
        Init();

        var optionIndex = OptionsList.FindIndex(option => OptionKeyMapping[option] == optionName);

        if (optionIndex < 0) {
            throw new UnityException("Wrong option! trying to set option [" +
                                     optionName +
                                     "] to tactic [" + textTitle.text + "]");
        }

        // The TMP_Dropdown value setter raises onValueChanged when the index changes, so once
        // Start has added the listener, this also runs OnValueChange and stores the choice again.
        dropdown.value = optionIndex;

        var tacticDataName = TacticMapping[tacticName];
        Guid tactic;

        var result = TacticPage.TryGetNewTacticGuid(tacticDataName, out tactic);

        UpdateText();
    }

    /// <summary>
    /// Row labels use the same two-step lookup as Init, and option is re-read from dropdown.value
    /// so it matches the visible row.
    /// </summary>
    private void UpdateText() {
        var localizationKeys = LocalizationKeys.Sqaud.tacticOptionNameToLocalizationKey;

        for (var i = 0; i < dropdown.options.Count; i++) {
            var option = optionsList[i];
            var optionKey = OptionKeyMapping[option];
            dropdown.options[i].text = Singleton<LocalizationManager>.Instance.GetText(localizationKeys[optionKey]);
        }

        option = optionsList[dropdown.value];

        // The info key is a prefix, the OptionKeyInfoMapping code and "_info", so BattingMentality
        // with VeryOffensive reads "bat_voff_info". Tactics without a case keep their title and
        // info text unchanged.
        switch (tacticName) {
            case TacticList.TossDecision:
                textTitle.text = Singleton<LocalizationManager>.Instance.GetText("toss_decision");
                textInfo.text =
                    Singleton<LocalizationManager>.Instance.GetText(string
                        .Format("toss_{0}_info", OptionKeyInfoMapping[option]));
                break;
            case TacticList.BattingMentality:
                textTitle.text = Singleton<LocalizationManager>.Instance.GetText("batting_mentality");
                textInfo.text =
                    Singleton<LocalizationManager>.Instance.GetText(string
                        .Format("bat_{0}_info", OptionKeyInfoMapping[option]));
                break;
            case TacticList.BowlingMentality:
                textTitle.text = Singleton<LocalizationManager>.Instance.GetText("bowling_mentality");
                textInfo.text =
                    Singleton<LocalizationManager>.Instance.GetText(string
                        .Format("bowl_{0}_info", OptionKeyInfoMapping[option]));
                break;
            case TacticList.FieldingMentality:
                textTitle.text = Singleton<LocalizationManager>.Instance.GetText("fielding_mentality");
                textInfo.text =
                    Singleton<LocalizationManager>.Instance.GetText(string
                        .Format("field_{0}_info", OptionKeyInfoMapping[option]));
                break;
        }
    }

    /// <summary>
    /// Moves the passed tooltip to this option's anchor and toggles it, so a second press on the
    /// same option hides it.
    /// </summary>
    public void ToggleToolTip(RectTransform tooltip) {
        tooltip.position = tooltipPos.position;
        tooltip.gameObject.SetActive(!tooltip.gameObject.activeSelf);
    }

    /// <summary>
    /// Values must equal the Name of an entry in DataManager's NewTacticData for
    /// TacticPage.TryGetNewTacticGuid to find its id, and must match the names that
    /// TacticPage.UpdateTacticField passes.
    /// </summary>
    public static readonly Dictionary<TacticList, string> TacticMapping =
        new Dictionary<TacticList, string>(new TacticComparer()) {
            {TacticList.TossDecision, "Toss Decision"},
            {TacticList.BattingMentality, "Batting Mentalilty"},
            {TacticList.BowlingMentality, "Bowling Mentalilty"},
            {TacticList.FieldingMentality, "Fielding Mentalilty"}
        };

    /// <summary>
    /// Maps options to lowercase snake-case names.
    /// </summary>
    public static readonly Dictionary<TacticOptions, string> OldOptionMapping =
        new Dictionary<TacticOptions, string>(new TacticOptionComparer()) {
            {TacticOptions.High, "high"},
            {TacticOptions.Medium, "medium"},
            {TacticOptions.Low, "low"},
            {TacticOptions.Aggressive, "aggressive"},
            {TacticOptions.Defensive, "defensive"},
            {TacticOptions.Neutral, "neutral"},
            {TacticOptions.Normal, "normal"},
            {TacticOptions.OnDrive, "on_drive"},
            {TacticOptions.HookAndPullShots, "hook_and_pull_shots"},
            {TacticOptions.CutShots, "cut_shots"},
            {TacticOptions.PaceBowling, "pace_bowling"},
            {TacticOptions.SpinBowling, "spin_bowling"},
            {TacticOptions.BatsFirst, "bats_first"},
            {TacticOptions.BowlFirst, "bowl_first"},
        };

    /// <summary>
    /// Maps options to camel-case names.
    /// </summary>
    public static readonly Dictionary<TacticOptions, string> OptionMapping =
        new Dictionary<TacticOptions, string>(new TacticOptionComparer()) {
            {TacticOptions.Random, "random"},
            {TacticOptions.Bat, "bat"},
            {TacticOptions.Bowl, "bowl"},
            {TacticOptions.VeryOffensive, "veryOffensive"},
            {TacticOptions.Offensive, "offensive"},
            {TacticOptions.Normal, "normal"},
            {TacticOptions.VeryDefensive, "veryDefensive"},
            {TacticOptions.Defensive, "defensive"},
            {TacticOptions.Running, "running"}
        };

    /// <summary>
    /// These strings are what gets saved per tactic and matched by SetSelectedOption, and they also
    /// key the localization table; every value in optionsList needs an entry here.
    /// </summary>
    public static readonly Dictionary<TacticOptions, string> OptionKeyMapping =
        new Dictionary<TacticOptions, string>(new TacticOptionComparer()) {
            {TacticOptions.Random, "Random"},
            {TacticOptions.Bat, "Bat"},
            {TacticOptions.Bowl, "Bowl"},
            {TacticOptions.VeryOffensive, "Very Offensive"},
            {TacticOptions.Offensive, "Offensive"},
            {TacticOptions.Normal, "Normal"},
            {TacticOptions.VeryDefensive, "Very Defensive"},
            {TacticOptions.Defensive, "Defensive"},
            {TacticOptions.Running, "Running"}
        };

    /// <summary>
    /// Short codes that form the middle of the info localization keys in UpdateText.
    /// </summary>
    public static readonly Dictionary<TacticOptions, string> OptionKeyInfoMapping =
        new Dictionary<TacticOptions, string>(new TacticOptionComparer()) {
            {TacticOptions.Random, "random"},
            {TacticOptions.Bat, "bat"},
            {TacticOptions.Bowl, "bowl"},
            {TacticOptions.VeryOffensive, "voff"},
            {TacticOptions.Offensive, "off"},
            {TacticOptions.Normal, "norm"},
            {TacticOptions.VeryDefensive, "vdef"},
            {TacticOptions.Defensive, "def"},
            {TacticOptions.Running, "run"}
        };
}
