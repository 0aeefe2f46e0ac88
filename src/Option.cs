/*
 * Drives the options screen: language choice, sound toggles, Facebook account linking, support
 * email, social links and the rate prompt. Start localizes the labels and wires the listeners
 * once. OnEnable re-syncs the language display, toggle states and Facebook buttons each time the
 * canvas is shown. A language pick is staged on the two toggles and applied only by the save
 * button through SetCurrentLanguage. Social buttons try an app link first and fall back to a
 * browser page after a short timed check.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using System.Collections;

public class Option : BaseContentCanvas
{
    [Header("General")]
    [SerializeField] TextMeshProUGUI generalTitleText;
    [SerializeField] TextMeshProUGUI changeLanguageText;
    [SerializeField] TextMeshProUGUI soundEffectText;
    [SerializeField] TextMeshProUGUI backgroundMusicText;
    [SerializeField] TextMeshProUGUI facebookLoginText;
    [SerializeField] TextMeshProUGUI loginText;
    [SerializeField] TextMeshProUGUI logoutText;
    [SerializeField] TextMeshProUGUI termsOfServiceText;
    [SerializeField] TextMeshProUGUI privacyPolicyText;
    [SerializeField] TextMeshProUGUI contactUsText;


    [SerializeField] Image languageFlag;
    [SerializeField] TextMeshProUGUI languageTypeText;
    [SerializeField] Button editButton;
    
    [SerializeField] Button privacyPolicyButton;
    [SerializeField] Button termOfServiceButton;
    [SerializeField] Button contactUsButton;
    [SerializeField] Button facebookLogInButton;
    [SerializeField] Button facebookLogOutButton;

    [SerializeField] RectTransform languageEditGroup;
    [SerializeField] Toggle englishToggle;
    [SerializeField] Toggle thaiToggle;
        
    [SerializeField] Button cancelButton;
    [SerializeField] Button saveButton;
        
    [SerializeField] Toggle MusicToggle;
    [SerializeField] Toggle SfxToggle;

    [SerializeField] string supportEmailAddress = "support@studio.example";
    [SerializeField] string supportEmailSubject = "help me!";
    [SerializeField] string supportEmailMessage = "Please help me with...";


    [Header("SocialMedia")]
    [SerializeField] TextMeshProUGUI socialMediaTitleText;
    [SerializeField] TextMeshProUGUI facebookText;
    [SerializeField] Button facebookButton;
    [SerializeField] TextMeshProUGUI facebookButtonText;
    [SerializeField] TextMeshProUGUI twitterText;
    [SerializeField] Button twitterButton;
    [SerializeField] TextMeshProUGUI twitterButtonText;
    [SerializeField] TextMeshProUGUI instagramText;
    [SerializeField] Button instagramButton;
    [SerializeField] TextMeshProUGUI instagramButtonText;
    /// <summary>
    /// Each service has an app-scheme URL, tried first, and a browser URL that DoOpenURL opens when
    /// the app does not take over.
    /// </summary>
    [SerializeField] string facebookUrl = "fb://page/000000000000000";
    [SerializeField] string twitterUrl = "twitter://user?user_id=0000000000000000000";
    [SerializeField] string instagramUrl = "instagram://user?username=examplestudio";
    [SerializeField] string youtubeUrl = "https://www.youtube.com/channel/CHANNEL_ID_PLACEHOLDER";
    [SerializeField] string facebookUrlBrowser = "https://www.facebook.com/examplestudio";
    [SerializeField] string twitterUrlBrowser = "https://twitter.com/examplestudio";
    [SerializeField] string instagramUrlBrowser = "https://www.instagram.com/examplestudio";
    [SerializeField] string youtubeUrlBrowser = "https://www.youtube.com/channel/CHANNEL_ID_PLACEHOLDER";
    [SerializeField] TextMeshProUGUI youtubeText;
    [SerializeField] Button youtubeButton;
    [SerializeField] TextMeshProUGUI youtubeButtonText;

    [SerializeField] TextMeshProUGUI rateUsText;
    [SerializeField] Button rateUsButton;
    [SerializeField] TextMeshProUGUI rateUsButtonText;

    void Start()
    {
        Init();
        PrepareLocalization();
        (LocalizationManager.Instance.CurrentLangID == "TH" ? thaiToggle : englishToggle).isOn = true;
        // Edit only reveals the toggles; nothing is applied until save.
        editButton.onClick.AddListener(delegate() {
            languageEditGroup.gameObject.SetActive(true);
        });


        // Cancel only hides the group, so no language is applied, though the toggles keep the
        // player's last pick.
        cancelButton.onClick.AddListener(delegate() {
            languageEditGroup.gameObject.SetActive(false);
        });

        saveButton.onClick.AddListener(delegate() {
            ApplyLanguageChange();
            languageEditGroup.gameObject.SetActive(false);
        });

        thaiToggle.onValueChanged.AddListener(delegate(bool value) {
            if (value) {
            }
        });

        englishToggle.onValueChanged.AddListener(delegate(bool value) {
            if (value) {
            }
        });

        privacyPolicyButton.onClick.AddListener(delegate() {
            UIManager.inst.SpawnPopup("PrivacyPolicyPopup");
        });

        termOfServiceButton.onClick.AddListener(delegate () {
            UIManager.inst.SpawnPopup("TermOfServicePopup");
        });

        contactUsButton.onClick.AddListener(SendEmail);
        facebookLogInButton.onClick.AddListener(LoginToFacebook);
        facebookLogOutButton.onClick.AddListener(ShowNoticeLogoutFB);

        // Toggle on means sound is enabled, so mute is flipped only when the new value equals the
        // muted flag. Example: turning the toggle on while muted is true unmutes. When OnEnable
        // sets isOn to !SFXMuted the values differ and nothing flips, so syncing the UI never
        // toggles the sound.
        SfxToggle.onValueChanged.AddListener(delegate (bool value) {
            if (value == SoundManager.Instance.SFXMuted) {
                SoundManager.Instance.ToggleSFXMute();
            }
        });

        // Same rule as the effects toggle, applied to background music.
        MusicToggle.onValueChanged.AddListener(delegate (bool value) {
            if (value == SoundManager.Instance.BGMMuted) {
                SoundManager.Instance.ToggleBGMMute();
            }
        });

        facebookButton.onClick.AddListener(OnFacebookButtonClicked);
        twitterButton.onClick.AddListener(OnTwitterButtonClicked);
        instagramButton.onClick.AddListener(OnInstagramButtonClicked);
        youtubeButton.onClick.AddListener(OnYoutubeButtonClicked);
        rateUsButton.onClick.AddListener(OnRateUsButtonClicked);
    }

    void PrepareLocalization()
    {
        generalTitleText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.option_general);
        changeLanguageText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.option_change_language);
        soundEffectText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.option_sound_effect);
        backgroundMusicText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.option_background_music);
        facebookLoginText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.option_fackbook_login);
        loginText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.option_login);
        logoutText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.option_logout);
        termsOfServiceText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.option_terms_of_service);
        privacyPolicyText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.option_privacy_policy);
        contactUsText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.option_contact_us);

        socialMediaTitleText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.option_social_media);
        facebookText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.option_facebook_txt);
        facebookButtonText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.option_facebook_btn);
        twitterText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.option_twitter_txt);
        twitterButtonText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.option_twitter_btn);
        instagramText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.option_instagram_txt);
        instagramButtonText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.option_instagram_btn);
        youtubeText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.option_youtube_txt);
        youtubeButtonText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.option_youtube_btn);
        rateUsText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.option_rate_us_txt);
        rateUsButtonText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.option_rate_us_btn);
    }

    /// <summary>
    /// Runs each time the screen is shown, so the language label, sound toggles and Facebook
    /// buttons reflect state changed elsewhere; the edit group always starts hidden.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        PaginationPanel.inst.SetPaginationPageAmount(0);
        SetCurrentLanguage(LocalizationManager.Instance.CurrentLangID);

        this.SfxToggle.isOn = !SoundManager.Instance.SFXMuted;
        this.MusicToggle.isOn = !SoundManager.Instance.BGMMuted;

        languageEditGroup.gameObject.SetActive(false);

        RefreshDisplayFacebookButtons();

        TopMenu.Instance.SetSubtitleMode(false);
        TopMenu.Instance.SetInfoButton(false);
    }

    /// <summary>
    /// Overrides the base hook with an empty body, so the base class's disable handling does not
    /// run for this screen.
    /// </summary>
    protected override void OnDisable() {}

    /// <summary>
    /// Shows exactly one of the login and logout buttons, based on the current Facebook login
    /// state.
    /// </summary>
    void RefreshDisplayFacebookButtons()
    {
        bool isLoggedIn = FacebookHelper.Instance.IsLoggedIn;
        facebookLogInButton.gameObject.SetActive (!isLoggedIn);
        facebookLogOutButton.gameObject.SetActive (isLoggedIn);

        print ("FacebookHelper.Instance.IsLoggedIn " + FacebookHelper.Instance.IsLoggedIn);
    }

    /// <summary>
    /// Thai takes precedence if both toggles are on; if neither is on, nothing changes.
    /// </summary>
    void ApplyLanguageChange()
    {
        if (thaiToggle.isOn)
        {
            SetCurrentLanguage("TH");
        }
        else if (englishToggle.isOn)
        {
            SetCurrentLanguage("EN");
        }
    }

    /// <summary>
    /// Updates the label from LanguageList when the ID is listed, and sets the flag only for EN and
    /// TH; any other ID leaves the flag unchanged. SetLanguage runs only when the ID differs, so
    /// OnEnable's call with the current ID just refreshes the display.
    /// </summary>
    public void SetCurrentLanguage(string langID)
    {
        string showName;
        if (LocalizationManager.LanguageList.TryGetValue(langID, out showName))
        {
            languageTypeText.text = showName;
        }

        if (langID == "EN")
        {
            languageFlag.sprite = FlagManager.GetFlag("UK");
        }

        if (langID == "TH")
        {
            languageFlag.sprite = FlagManager.GetFlag("THA");
        }

        if (langID != LocalizationManager.Instance.CurrentLangID)
        {
            LocalizationManager.Instance.SetLanguage(langID);
        }
    }

    /// <summary>
    /// Builds a mailto link. The body appends the user ID, app version, device ID and hardware
    /// details to the configured message, and the subject and body are both escaped before joining.
    /// </summary>
    void SendEmail()
    {
        string subject = MyEscapeURL (supportEmailSubject);
        string body = MyEscapeURL (supportEmailMessage + string.Format("\n\nuser: {0}\nversion: {1}\ndevice ID: {2}\nhardware:\n{3}", UserManager.Instance.UserData.ID, Application.version, SystemInfo.deviceUniqueIdentifier, DeviceDetails()));
		
		Application.OpenURL ("mailto:"+supportEmailAddress+"?subject=" + subject + "&body=" + body);
    }

    string MyEscapeURL (string url)
    {
        return WWW.EscapeURL(url).Replace("+","%20");
    }

    /// <summary>
    /// Lists the model, name and type, plus graphics device details, one per line for the support
    /// mail body.
    /// </summary>
    string DeviceDetails()
    {
        return string.Format("- model: {0}\n - name: {1}\n - type: {2}\n - gpu: {3}\n - gpu type: {4}\n - gpu vendor: {5}\n - gpu mem: {6}\n",
        SystemInfo.deviceModel, SystemInfo.deviceName, SystemInfo.deviceType, SystemInfo.graphicsDeviceName, SystemInfo.graphicsDeviceType, SystemInfo.graphicsDeviceVendor, SystemInfo.graphicsMemorySize);
    }

    /// <summary>
    /// The buttons are refreshed whatever the result, while the completion popup appears only on
    /// success.
    /// </summary>
    public void LoginToFacebook()
    {
        AuthenticationManager.Instance.AddFacebookToAccount(delegate(bool success)
            {
                Debug.Log("add facebook id result: " + success);
                if (success)
                {
                    UIManager.inst.SpawnPopup("ConnectFacebookCompletePopup");
                }
                RefreshDisplayFacebookButtons();
            });
    }

    public void LogoutFromFacebook()
    {
        AuthenticationManager.Instance.LogoutFromFacebook();
        RefreshDisplayFacebookButtons();
    }

    /// <summary>
    /// Asks for confirmation first; logout runs only on the Confirm result, and any other result
    /// leaves the login as it is.
    /// </summary>
    public void ShowNoticeLogoutFB()
	{
		var popup = UIManager.inst.SpawnPopup("ConfirmPopup") as ConfirmPopup;
		popup.ShowMessage(LocalizationManager.Instance.GetText("notice_logout_fb_title"), 
			              LocalizationManager.Instance.GetText("notice_logout_fb_info"),
			delegate(ConfirmPopup.Result result) {
				if (result == ConfirmPopup.Result.Confirm) {
                    this.LogoutFromFacebook();
				}
			}
		);
	}

    private void OnFacebookButtonClicked()
    {
        StartCoroutine(DoOpenURL(facebookUrl, facebookUrlBrowser));
    }

    private void OnTwitterButtonClicked()
    {
        StartCoroutine(DoOpenURL(twitterUrl, twitterUrlBrowser));
    }

    private void OnInstagramButtonClicked()
    {
        StartCoroutine(DoOpenURL(instagramUrl, instagramUrlBrowser));
    }

    private void OnYoutubeButtonClicked()
    {
        StartCoroutine(DoOpenURL(youtubeUrl, youtubeUrlBrowser));
    }

    void OnRateUsButtonClicked()
    {
        UIManager.inst.SpawnPopup("RateUsPopup");
    }

    /// <summary>
    /// Shared by all four social buttons, so while one link's check is pending, taps on any of them
    /// are ignored.
    /// </summary>
    bool openingAppUrl = false;

    IEnumerator DoOpenURL(string appUrl, string browserUrl)
    {
        // this is to prevent double clicking that cause browser to be opened
        if (openingAppUrl == true)
        {
            yield break;
        }

        // Wall-clock time is compared, not game time: when the app link opens another app, this
        // one is backgrounded and the one-second wait ends late.
        System.DateTime t1 = System.DateTime.Now;

        Application.OpenURL(appUrl); // open app
        openingAppUrl = true;

        yield return new WaitForSeconds(1f);

        System.DateTime t2 = System.DateTime.Now;

        System.TimeSpan timeSpan = t2 - t1;

        // Example: with no app switch the gap is about 1.0 s, under 1.5, so the browser URL opens.
        // Switching away and returning after 10 s gives about 10 s, so the browser does not open.
        if (timeSpan.TotalSeconds < 1.5) // app didn't start, open in browser
        {
            Application.OpenURL(browserUrl);
        }
        // Cleared on both paths so the next tap can open a link again.
        openingAppUrl = false;
    }
}
