/*
 * Hosts the four tactic dropdowns and the static bridge between them and squad data: Start loads
 * each tactic's saved option into its dropdown, and TacticOption calls the static methods to look
 * up tactic ids and to store changes through SquadManager. The last instance to run Awake becomes
 * Instance.
 */
using System;
using TMPro;
using UnityEngine;

public class TacticPage : MonoBehaviour {
    [Header("New Tactics")]
    [SerializeField]
    private TextMeshProUGUI textTitle;

    public TacticOption Toss_Decision;
    public TacticOption Batting_Mentality;
    public TacticOption Bowling_Mentality;
    public TacticOption Fielding_Mentality;

    private static TacticPage _instance;

    public static void SetNewSelectedTactic(Guid tacticGuid, string optionName) {
        SquadManager.ChangeTactic(tacticGuid, optionName);
    }
    
    public static TacticPage Instance {
        get { return _instance; }
    }

    private void Awake() {
        _instance = this;
    }

    private void Start() {
        UpdateTacticField();
    }

    private void OnEnable() {
        updateTitle();
    }

    /// <summary>
    /// Re-applies the saved options, replacing whatever the dropdowns currently show.
    /// </summary>
    public void ReverseTacticSetting() {
        UpdateTacticField();
    }

    public void UpdateTacticField() {
        // These names must match TacticOption.TacticMapping and the NewTacticData names exactly,
        // since both sides resolve the id through TryGetNewTacticGuid.
        SetDisplayNewTacticOption("Toss Decision", Toss_Decision);
        SetDisplayNewTacticOption("Batting Mentalilty", Batting_Mentality);
        SetDisplayNewTacticOption("Bowling Mentalilty", Bowling_Mentality);
        SetDisplayNewTacticOption("Fielding Mentalilty", Fielding_Mentality);
        Debug.Log("Update Tactic");
    }

    /// <summary>
    /// If the name or saved value is missing, the dropdown is left as it is.
    /// </summary>
    private void SetDisplayNewTacticOption(string tacticName, TacticOption tacticOption) {
        Guid tacticGuid;
        var result = TryGetNewTacticGuid(tacticName, out tacticGuid);

        string option;

        result = SquadManager.ManipulateSquadData.NewTactics.TryGetValue(tacticGuid, out option);
        if (!result) return;
        tacticOption.SetSelectedOption(option);
    }

    /// <summary>
    /// Linear scan: the first entry whose Name equals tacticName wins, and no match returns false
    /// with Guid.Empty.
    /// </summary>
    public static bool TryGetNewTacticGuid(string tacticName, out Guid guid) {
        var newTacticDatas = Singleton<DataManager>.Instance.NewTacticData;

        for (var i = 0; i < newTacticDatas.Count; i++) {
            if (tacticName != newTacticDatas[i].Name) {
                continue;
            }

            guid = newTacticDatas[i].id;
            return true;
        }

        guid = Guid.Empty;
        return false;
    }

    private void updateTitle() {
        textTitle.text = Singleton<LocalizationManager>.Instance.GetText("tactics");
    }
}
