/*
 * Collects feedback through three localized choice toggles and a free-text comment, with Send
 * enabled only when a choice is picked or the comment is non-empty. Send closes this popup and
 * opens a mailto link whose body lists the chosen suggestion, the comment, and user, app and
 * device details. It then spawns RateUsResultPopup. OnEnable resets the toggles, comment and
 * button, so each showing starts empty.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

class RateUsImprovementPopup : BasePopup
{
    [SerializeField] private TextMeshProUGUI titleText;
    
    [SerializeField] private ToggleGroup choiceToggleGroup;
    [SerializeField] private Toggle choice1Toggle;
    [SerializeField] private TextMeshProUGUI choice1Text;
    [SerializeField] private Toggle choice2Toggle;
    [SerializeField] private TextMeshProUGUI choice2Text;
    [SerializeField] private Toggle choice3Toggle;
    [SerializeField] private TextMeshProUGUI choice3Text;
    [SerializeField] private InputField commentInputField;
    [SerializeField] private Button sendButton;
    [SerializeField] private TextMeshProUGUI sendText;
    [SerializeField] private Text maxText;
    [SerializeField] private Text placeholderText;
    [SerializeField] private Text commentText;

    [SerializeField] private string supportEmailAddress = "support@veltadex.com";
    [SerializeField] private string supportEmailSubject = "Rate us information";

    [SerializeField] private string emailMessage = "Rate us information";
    
    /// <summary>
    /// Parallel to toggleNames: the toggle whose GameObject name is at index i maps to the sentence
    /// at index i in the email. These English strings are sent regardless of the localized labels.
    /// </summary>
    private string[] suggestions = new string[] { 
        "My match is coming up. I don't have time to rate now.", 
        "The game runs very slow.", 
        "The game does not feel balanced; needs a lot of improvement."
    };
    private string[] toggleNames = new string[] { "Toggle1", "Toggle2", "Toggle3" };

    private void Start() 
    {
        PrepareLocalization();

        sendButton.onClick.AddListener(OnSendButtonClicked);
        
        // Add listeners to toggles
        choice1Toggle.onValueChanged.AddListener(OnToggleValueChanged);
        choice2Toggle.onValueChanged.AddListener(OnToggleValueChanged);
        choice3Toggle.onValueChanged.AddListener(OnToggleValueChanged);

        // Add listener to input field
        commentInputField.onValueChanged.AddListener(OnCommentValueChanged);
        
        commentInputField.lineType = InputField.LineType.MultiLineNewline;
    }

    void OnEnable() 
    {
        Reset();
    }

    private void PrepareLocalization()
    {
        titleText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.rate_us_improve_title);
        choice1Text.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.rate_us_improve_choice1);
        choice2Text.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.rate_us_improve_choice2);
        choice3Text.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.rate_us_improve_choice3);
        placeholderText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.rate_us_improve_place_holder);
        sendText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.rate_us_improve_send);
    }

    /// <summary>
    /// On the first enable this runs before Start has attached the listeners, so it sets the
    /// placeholder and Send state itself rather than relying on the change callbacks.
    /// </summary>
    private void Reset()
    {
        choice1Toggle.isOn = false;
        choice2Toggle.isOn = false;
        choice3Toggle.isOn = false;
        placeholderText.gameObject.SetActive(true);
        commentInputField.text = string.Empty;
        SetEnabledSendButton(false);

        // dont interactable at first
        sendButton.interactable = false;
    }

    /// <summary>
    /// The toggle's own value is ignored and the group is re-read instead, so unticking the only
    /// choice disables Send unless the comment text is non-empty.
    /// </summary>
    private void OnToggleValueChanged(bool selected)
    {
        // Enable send button if there is choice selected or comment
        SetEnabledSendButton(!string.IsNullOrEmpty(commentText.text) || GetSelectedChoice() != null);
    }

    /// <summary>
    /// Returns the GameObject name of the first active toggle in the group, or null when none is
    /// on; SendEmail relies on that name matching an entry of toggleNames.
    /// </summary>
    private string GetSelectedChoice()
    {
        var selectedToggle = choiceToggleGroup.ActiveToggles().FirstOrDefault();
        return selectedToggle != null ? selectedToggle.name : null;
    }

    private void OnCommentValueChanged(string value)
    {
        bool isCommentEmpty = string.IsNullOrEmpty(value);
        
        // Update place holder text show/hide
        placeholderText.gameObject.SetActive(isCommentEmpty);
        
        // Enable send button if there is choice selected or comment
        SetEnabledSendButton(!isCommentEmpty || GetSelectedChoice() != null);

        // Update max text
        SetMaxCharacterText(value.Length);
    }

    /// <summary>
    /// The disabled state uses SpriteSwap transitions and the enabled state uses ColorTint, so the
    /// button's look switches along with interactable.
    /// </summary>
    private void SetEnabledSendButton(bool enabled)
    {
        if (enabled)
        {
            sendButton.interactable = true;
            sendButton.transition = Selectable.Transition.ColorTint;
        }
        else
        {
            sendButton.transition = Selectable.Transition.SpriteSwap;
            sendButton.interactable = false;
        }
    }

    private void SetMaxCharacterText(int len)
    {
        // Shows the current length; for example, 42 typed characters give (max 42/500).
        maxText.text = $"(max {len}/500)";
    }

    /// <summary>
    /// SendEmail reads the toggles and comment after DespawnPopup, which works because this popup
    /// resets itself on enable, not on disable.
    /// </summary>
    private void OnSendButtonClicked()
    {
        UIManager.inst.DespawnPopup("RateUsImprovementPopup");
        SendEmail();
        UIManager.inst.SpawnPopup("RateUsResultPopup");
    }

    private void SendEmail()
    {
        var emailTo = this.supportEmailAddress;
        var subject = this.MyEscapeURL(supportEmailSubject);
        var emailBody = emailMessage + "\n\n";

        emailBody += "Selected Choice:\n";
        var selectedToggleName = GetSelectedChoice();
        // For example, Toggle2 gives index 1 and suggestions[1]; a null or unknown name gives -1,
        // and the body gets a dash instead.
        var suggestionIndex = System.Array.IndexOf(toggleNames, selectedToggleName);
        
        if (suggestionIndex >= 0 && suggestionIndex < toggleNames.Length)
            emailBody += suggestions[suggestionIndex] + "\n";
        else
            emailBody += "-\n";
        
        emailBody += "\n";

        emailBody += "Suggestion:\n";

        if (!string.IsNullOrEmpty(commentText.text))
            emailBody += commentText.text + "\n";
        else 
            emailBody += "-\n";
        
        emailBody += "\n";

        emailBody += "User & Device Details:\n";

        emailBody += string.Format("user: {0}\nversion: {1}\ndevice ID: {2}\nhardware:\n{3}", Singleton<UserManager>.Instance.UserData.ID, Application.version, SystemInfo.deviceUniqueIdentifier, DeviceDetails());

        emailBody = MyEscapeURL(emailBody);

        // The composed body goes in as the mailto body parameter and is handed to the system mail
        // handler through Application.OpenURL.
        Application.OpenURL("mailto:" + emailTo + "?subject=" + subject + "&body=" + emailBody);
    }

    private string MyEscapeURL(string url)
    {
        return url;
    }

    /// <summary>
    /// Builds an indented multi-line list of the model, device name and type, and the GPU name, API
    /// type, vendor and memory, all from SystemInfo.
    /// </summary>
    private string DeviceDetails()
    {
        return string.Format("- model: {0}\n - name: {1}\n - type: {2}\n - gpu: {3}\n - gpu type: {4}\n - gpu vendor: {5}\n - gpu mem: {6}\n",
            SystemInfo.deviceModel, 
            SystemInfo.deviceName,
            SystemInfo.deviceType,
            SystemInfo.graphicsDeviceName,
            SystemInfo.graphicsDeviceType,
            SystemInfo.graphicsDeviceVendor,
            SystemInfo.graphicsMemorySize
        );
    }
}
