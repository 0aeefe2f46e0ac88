/*
 * Role-picking popup with two toggles, batsman and bowler, in one toggle group. Toggle changes go
 * through SetToggleState, which restyles each toggle and enables the apply button only while a
 * role is selected. The chosen role is read back as "Batsmen" or "Bowler". The popup closes in two
 * steps: DespawnPopup plays the hide animation and HidePopup deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerViewRoleSelect : MonoBehaviour
{
    [SerializeField] private ToggleGroup roleToggleGroup;
    [SerializeField] private Toggle roleBT;
    [SerializeField] private Toggle roleBW;
    [SerializeField] private Button selectRoleButton;
    [SerializeField] private RectTransform rolesGroup;
    [SerializeField] private Image roleBG;
    [SerializeField] private Text roleNameText;

    private void Start()
    {
        // Apply stays disabled at start even if a toggle begins on; SetApplyButtonState enables it
        // again.
        SetShowRoleInButton();
    }

    private void Update()
    {
    }

    public void SetApplyButtonState()
    {
        selectRoleButton.interactable = roleToggleGroup.AnyTogglesOn();
        rolesGroup.gameObject.SetActive(roleToggleGroup.AnyTogglesOn());
    }

    public void ResetSelectedRole()
    {
        roleBT.isOn = roleBW.isOn = false;
    }

    public void SetRoleTypeInButton()
    {
        if (roleBT.isOn)
        {
            // If both toggles are on, the bowler branch runs last and its sprite wins.
            roleBG.sprite = UIManager.inst.GetRoleImage("Batsmen");
            roleNameText.text = string.Empty;
        }
        if (roleBW.isOn)
        {
            roleBG.sprite = UIManager.inst.GetRoleImage("Bowler");
            roleNameText.text = string.Empty;
        }
    }

    public void SetShowRoleInButton()
    {
        rolesGroup.gameObject.SetActive(roleToggleGroup.AnyTogglesOn());
        selectRoleButton.interactable = false;
    }

    public void SetAllToggleState()
    {
        SetToggleState(roleBT);
        SetToggleState(roleBW);
    }

    private void SetToggleState(Toggle contentToggle)
    {
        // A selected toggle hides its label and shows its "Outline" child instead.
        contentToggle.GetComponentInChildren<Text>().enabled = !contentToggle.isOn;
        contentToggle.transform.Find("Outline").gameObject.SetActive(contentToggle.isOn);

        SetApplyButtonState();
    }

    public void DespawnPopup()
    {
        transform.GetComponent<Animator>().SetTrigger("hide");
    }

    public void HidePopup()
    {
        transform.gameObject.SetActive(false);
    }

    public string GetSelectedRole()
    {
        // Batsman is checked first; null means no role is selected.
        if (roleBT.isOn) return "Batsmen";
        if (roleBW.isOn) return "Bowler";
        return null;
    }
}
