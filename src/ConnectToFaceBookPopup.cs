/*
 * Prompts the player to link Facebook in return for a token reward. Enabling wires the login
 * button and localizes the texts; disabling unwires the button, so repeated enables don't stack
 * listeners. A successful link closes this popup and spawns the completion popup. Closing with the
 * dismiss toggle on stores the user's ID in PlayerPrefs under the reminder key.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ConnectToFaceBookPopup : BasePopup
{
    [SerializeField]
    private Button loginButton;

    [SerializeField]
    private Toggle toggleDismiss;

    [SerializeField]
    private TextMeshProUGUI titleText;

    [SerializeField]
    private TextMeshProUGUI loginButtonText;

    [SerializeField]
    private TextMeshProUGUI rewardText;

    [SerializeField]
    private TextMeshProUGUI[] messagesText;

    public void OnEnable()
    {
        loginButton.onClick.AddListener(LogInFacebook);
        LocalizeText();
    }

    public void OnDisable()
    {
        loginButton.onClick.RemoveListener(LogInFacebook);
    }

    public void LocalizeText()
    {
        titleText.text = LocalizationManager.Instance.GetText("facebook_login_popup_title");
        loginButtonText.text = LocalizationManager.Instance.GetText("login_and_get_free");
        rewardText.text = $"<sprite=0>" + FacebookHelper.FacebookLoginReward["Token"];
        // The first message is a format string whose placeholder receives the token reward;
        // messagesText needs at least five entries.
        messagesText[0].text = string.Format(LocalizationManager.Instance.GetText("facebook_login_popup_message_1"), FacebookHelper.FacebookLoginReward["Token"]);
        messagesText[1].text = LocalizationManager.Instance.GetText("facebook_login_popup_message_2");
        messagesText[2].text = LocalizationManager.Instance.GetText("facebook_login_popup_message_3");
        messagesText[3].text = LocalizationManager.Instance.GetText("facebook_login_popup_message_4");
        messagesText[4].text = LocalizationManager.Instance.GetText("facebook_login_do_not_show");
    }

    public override void Deactivate()
    {
        base.Deactivate();

        // Runs after base.Deactivate, so the dismiss choice is saved however the popup was closed,
        // including after a successful login.
        if(!toggleDismiss.isOn) {
            return;
        }

        PlayerPrefs.SetString(FacebookHelper.FACEBOOK_POPUP_REMINDER, Singleton<UserManager>.Instance.UserData.ID.ToString());
    }

    public void LogInFacebook()
    {
        AuthenticationManager.Instance.AddFacebookToAccount((bool success) =>
        {
            Debug.Log("add facebook id result: " + success);

            // On failure only the log line runs, and the popup stays open for another attempt.
            if (success)
            {
                Deactivate();
                UIManager.inst.SpawnPopup("ConnectFacebookCompletePopup");              
            }
        });
    }

  
}
