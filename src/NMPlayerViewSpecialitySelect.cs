/*
 * Speciality picker driven by a list of toggles, each tied to a speciality, an icon and the role
 * that unlocks it. A caller passes the player's role to SetSpecialityTrainingAble, which turns all
 * toggles off and makes only the permitted ones interactable. SetApplyButtonState, also reachable
 * through SetAllToggleState, enables the apply button and training image when any toggle in the
 * group is on. It also records the chosen speciality, which GetSelectedSpeciality returns.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class NMPlayerViewSpecialitySelect : MonoBehaviour
{
    [SerializeField]
    private Button applySpecialityButton;
    /// <summary>
    /// Each entry links a Toggle to its speciality, icon and unlocking role. List order matters
    /// only in SetApplyButtonState, where the last toggle that is on wins.
    /// </summary>
    [SerializeField]
    private List<SpecialityToggle> specialityToggles;

    [SerializeField]
    private ToggleGroup toggleGroup;

    //Data
    [SerializeField]
    private SpecialityToggle specialityToggle_select;
    [SerializeField]
    private Image trainingImage;
    [SerializeField]
    private TextMeshProUGUI titleText;
    [SerializeField]
    private TextMeshProUGUI startText;
    [SerializeField]
    private TextMeshProUGUI valueText;
    [SerializeField]
    private TextMeshProUGUI spec_CatcherText;
    [SerializeField]
    private TextMeshProUGUI spec_fastBowlerText;
    [SerializeField]
    private TextMeshProUGUI spec_powerBatsmanText;
    [SerializeField]
    private TextMeshProUGUI spec_pecisionBatsmanText;
    [SerializeField]
    private TextMeshProUGUI spec_spinBowlerText;
    [SerializeField]
    private TextMeshProUGUI spec_wicketKeeperText;

    [System.Serializable]
    public struct SpecialityToggle
    {
        [SerializeField]
        public Toggle toggle;
        [SerializeField]
        public Sprite icon;
        [SerializeField]
        public SPEC spec;
        [SerializeField]
        public ROLES role;
    }
    /// <summary>
    /// Last speciality recorded by SetApplyButtonState. Resetting the toggles does not clear it, so
    /// it keeps the previous pick until a toggle is on and the state is refreshed again.
    /// </summary>
    [SerializeField]
    private SPEC selectSpec;

    // Use this for initialization
    void Start()
    {
        // Brings the apply button and training image in line with the toggles' initial state.
        SetApplyButtonState();
        PreparingLocalization();
    }

    private void PreparingLocalization()
    {
        startText.text = Singleton<LocalizationManager>.Instance.GetText("start");
        titleText.text = Singleton<LocalizationManager>.Instance.GetText("select_new_spec");

        spec_CatcherText.text = Singleton<LocalizationManager>.Instance.GetText("catcher");
        spec_fastBowlerText.text = Singleton<LocalizationManager>.Instance.GetText("fast_bowler");
        spec_powerBatsmanText.text = Singleton<LocalizationManager>.Instance.GetText("power_batsman");
        spec_pecisionBatsmanText.text = Singleton<LocalizationManager>.Instance.GetText("precision_batsman");
        spec_spinBowlerText.text = Singleton<LocalizationManager>.Instance.GetText("spin_bowler");
        spec_wicketKeeperText.text = Singleton<LocalizationManager>.Instance.GetText("wicket_keeper_s");

        // Shows the maximum speciality value from TrainingSettings until SetTrainingCost
        // overwrites it.
        valueText.text = Singleton<DataManager>.Instance.TrainingSettings.MaximumSpeciality.ToString();
    }

    void OnEnable()
    {
    }

    //set interactable when role selected
    public void SetSpecialityTrainingAble(ROLES role)
    {
        // Turning every toggle off first means a toggle that the new role disables cannot stay
        // selected.
        ResetSelectedSpeciality();

        for (int i = 0; i < specialityToggles.Count; i++)
        {
            // ROLES.NONE toggles can always be used; BT toggles need an AR or BT player, BL toggles
            // an AR or BL player; any other toggle is disabled.
            if (specialityToggles[i].role == ROLES.NONE)
            {
                specialityToggles[i].toggle.interactable = true;
            }
            else
            {
                if (specialityToggles[i].role == ROLES.BT)
                {
                    if (role == ROLES.AR || role == ROLES.BT)
                    {
                        specialityToggles[i].toggle.interactable = true;
                        // continue skips the final line of the loop body, which would otherwise
                        // disable the toggle just enabled.
                        continue;
                    }
                }
                if (specialityToggles[i].role == ROLES.BL)
                {
                    if (role == ROLES.AR || role == ROLES.BL)
                    {
                        specialityToggles[i].toggle.interactable = true;
                        continue;
                    }
                }
                specialityToggles[i].toggle.interactable = false;
            }
        }
    }

    public void ResetSelectedSpeciality()
    {
        foreach (SpecialityToggle specToggle in specialityToggles)
        {
            specToggle.toggle.isOn = false;
        }
    }

    public void SetApplyButtonState()
    {
        applySpecialityButton.interactable = toggleGroup.AnyTogglesOn();
        // The training image is visible exactly when the apply button is usable.
        trainingImage.gameObject.SetActive(applySpecialityButton.interactable);

        foreach (SpecialityToggle specToggle in specialityToggles)
        {
            if (!specToggle.toggle.isOn)
            {
                continue;
            }

            // If no toggle is on, the sprite and selectSpec keep their earlier values.
            trainingImage.sprite = specToggle.icon;
            selectSpec = specToggle.spec;
        }
    }

    public void SetAllToggleState()
    {
        SetApplyButtonState();
    }

    public void SetTrainingCost(int cost)
    {
        valueText.text = cost.ToString();
    }

    public void DespawnPopup()
    {
        transform.gameObject.SetActive(false);
    }

    public SPEC GetSelectedSpeciality()
    {
        return selectSpec;
    }
}
