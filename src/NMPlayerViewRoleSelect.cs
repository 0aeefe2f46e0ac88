/*
 * Role-selection panel that fills its info and start labels from LocalizationManager each time it
 * is enabled and shows the maximum role value from DataManager's TrainingSettings in the prize
 * text. DespawnPopup hides it by deactivating its own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class NMPlayerViewRoleSelect : MonoBehaviour
{
    [SerializeField]
    private Button selectRoleButton;
    [SerializeField]
    private RectTransform rolesGroup;
    [SerializeField]
    private Image roleBG;
    [SerializeField]
    private TextMeshProUGUI roleNameText;
    
    [SerializeField]
    private TextMeshProUGUI infoText;
    [SerializeField]
    private TextMeshProUGUI startText;
    [SerializeField]
    private TextMeshProUGUI prizeText;

    // Use this for initialization
    void Start()
    {
    }

    void OnEnable()
    {
        // Done in OnEnable rather than Start so the texts are refreshed every time the panel
        // reopens.
        infoText.text = Singleton<LocalizationManager>.Instance.GetText("select_new_role");
        startText.text = Singleton<LocalizationManager>.Instance.GetText("start");
        prizeText.text = Singleton<DataManager>.Instance.TrainingSettings.MaximumRole.ToString();
    }

    void Update()
    {
    }

    public void DespawnPopup()
    {
        transform.gameObject.SetActive(false);
    }
}
