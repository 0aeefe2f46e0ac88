/*
 * Runs the registration page where a player enters a club name and picks countries and a city.
 * Init fills both country dropdowns, clears their selection and then prefills them from the
 * player's current location. The input listeners clean typed text and re-run Validate, which
 * outlines empty fields and gates the register button. Pressing register trims the club name and
 * asks the server whether it is taken; only a name reported free goes on to SetData and
 * GuestRegister. isBusy and isClubNameExist carry that server check across callbacks and are reset
 * when the panel is disabled.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RegisterLocationPanel : MonoBehaviour
{
	[SerializeField]
	private Text welcomeText;
	[SerializeField]
	private Text nameText;
	[SerializeField]
	private Text nameInputText;
	[SerializeField]
	private Text countryText;
	[SerializeField]
	private Text cityText;
	[SerializeField]
	private Dropdown playerCountryDropdown;
	[SerializeField]
	private InputField nameInputField;
	[SerializeField]
	private RectTransform cityNormalGroup;
	[SerializeField]
	private RectTransform cityEditGroup;
	[SerializeField]
	private InputField cityInputField;
	[SerializeField]
	private Dropdown clubCountryDropdown;
	[SerializeField]
	private InputField clubCityInputfield;
	[SerializeField]
	private Button registerButton;
	[SerializeField]
	private Button facebookButton;
	[SerializeField]
	private Text warningText;
	[SerializeField]
	private Text clubNameWarningText;
	[SerializeField]
	private string ClubNameSuffix;
	[SerializeField]
	private Sprite lineSprite;

	/// <summary>
	/// True while a club-name check is pending; Validate keeps the register button off meanwhile,
	/// and OnDisable clears the flag so a late response is dropped.
	/// </summary>
	bool isBusy;
	/// <summary>
	/// Result of the last club-name check; it is cleared whenever the name is edited, because the
	/// new name has not been checked yet.
	/// </summary>
	bool isClubNameExist;
	// A workaround to cancel OnValueChanged event when we update inputfield's text ourselves.
	bool ignoreRemoveSpecialCharacters;

    void Start()
	{
        // Init runs each time this panel becomes RegisterPanel's current page, and also right away
        // if it already is.
        RegisterPanel.Instance.OnNextPage += (RectTransform obj) =>
        {
            if (obj.gameObject == gameObject)
            {
                Init();
            }
        };

        if (RegisterPanel.Instance.CurrentPage.gameObject == gameObject)
        {
            Init();
        }

        SetShowEditGroup(false);
		// Added at runtime so that clicking the city field swaps the read-only city group for the
		// editable one.
		var cityClick = cityInputField.gameObject.AddComponent<CountryCityInputField>();
        cityClick.OnClick += () =>
		{
			SetShowEditGroup(true);
		};

        this.playerCountryDropdown.onValueChanged.AddListener((int i) =>
        {
            Validate();
        });

        this.clubCountryDropdown.onValueChanged.AddListener((int i) =>
		{
			Validate();
		});

        // Setting the field's text from code raises onValueChanged again. The flag lets that
        // nested call skip cleaning, reset itself and validate, so cleaning happens once per user
        // edit.
        this.clubCityInputfield.onValueChanged.AddListener((string str)=>
        {
            if (!this.ignoreRemoveSpecialCharacters)
            {
                this.ignoreRemoveSpecialCharacters = true;
                string cleanedText = StringUtilHelper.RemoveSpecialCharacters(this.clubCityInputfield.text);
                if (this.clubCityInputfield.text != cleanedText)
                {
                    this.clubCityInputfield.text = cleanedText;
                    return;
                }
            }

            this.ignoreRemoveSpecialCharacters = false;
            Validate();
        });

        // Uses the same cleaning scheme as the club city field; in addition, any edit discards the
        // last availability result and hides the taken-name warning.
        this.nameInputField.onValueChanged.AddListener((string str) =>
        {
            if (!this.ignoreRemoveSpecialCharacters)
            {
                this.ignoreRemoveSpecialCharacters = true;
                string cleanedText = StringUtilHelper.RemoveSpecialCharacters(this.nameInputField.text);
                if (this.nameInputField.text != cleanedText)
                {
                    this.nameInputField.text = cleanedText;
                    return;
                }
            }

            this.ignoreRemoveSpecialCharacters = false;
            this.isClubNameExist = false;
            RefreshDisplayClubNameWarning();
            Validate();
        });

        this.registerButton.onClick.AddListener(ProcessIsClubNameExist);
        SoundManager.Instance.AddClickSoundsToAllButtons(transform);
    }

	void ProcessIsClubNameExist()
	{
		// Trailing whitespace is trimmed before the check, so the server checks the same name that
		// SetData later stores.
		this.nameInputField.text = this.nameInputField.text.TrimEnd ();
		var clubNameText = this.nameInputField.text;
		// An empty name skips the request; Validate then outlines the field and shows the warning.
		if (string.IsNullOrEmpty(clubNameText))
		{
			Validate();
			return;
		}

		isBusy = true;
		NetworkController.Instance.IsClubNameExist(clubNameText, (bool success, JObject data) =>
		{
			// OnDisable clears isBusy, so a response that arrives after the panel was disabled is
			// ignored here.
			if (!isBusy)
			{
                Debug.LogWarning("RegisterLocationPanel: receive request IsClubNameExist() after RegisterLocationPanel is already disabled. The response will be ignored.");
                return;
			}
			isBusy = false;
			if (!success)
			{
                Debug.LogError("RegisterLocationPanel: Fail to receive request IsClubNameExist() from backend. Operation aborted");
                Validate();
                return;
			}
			JToken token;
			// A response without an Exist value is treated as the name being taken, so
			// registration does not go ahead.
			var isTokenExist = data.TryGetValue("Exist", out token);
			if (isTokenExist)
			{
				this.isClubNameExist = (bool) token;
			}
			else
			{
				Debug.LogWarning("RegisterLocationPanel: unable to get IsClubNameExist from data received from backend. Assume that IsClubNameExist is true.");
				this.isClubNameExist = true;
			}

			if (this.isClubNameExist)
			{
				RefreshDisplayClubNameWarning();
				Validate();
				this.nameInputField.gameObject.GetComponent<Outline>().enabled = true;
				return;
			}

			// change button state.
			this.registerButton.interactable = false;

			// The button is switched off first so that a second press cannot start another
			// registration.
			this.Register();
		});
	}

	void Register()
	{
		// The page's values are copied into RegisterPanel's shared Data before registration is
		// requested.
		this.SetData ();
		RegisterPanel.Instance.GuestRegister();
	}

	private void OnEnable()
	{
		this.RefreshDisplayClubNameWarning();
	}

	private void OnDisable()
	{
		this.isBusy = false;
		this.isClubNameExist = false;
		this.ignoreRemoveSpecialCharacters = false;
	}

	private void RefreshDisplayClubNameWarning()
	{
		// SetActive is called only when the warning's shown state differs from isClubNameExist.
		if (this.clubNameWarningText.gameObject.activeSelf == this.isClubNameExist)
		{
			return;
		}
		this.clubNameWarningText.gameObject.SetActive(this.isClubNameExist);
	}

    // This is for change the image of the dropdown from the file.
    void Update()
    {
        // Set the image for the list panel.
        if (this.playerCountryDropdown.gameObject.transform.childCount > 4)
        {
            // A child count above four is taken to mean the dropdown's list is open; one fixed
            // item path in that list then gets lineSprite as its background.
            Transform line = this.playerCountryDropdown.gameObject.transform.Find("Dropdown List/Viewport/Content/Item 11: Zimbabwe/Item Background");
            line.GetComponent<Image>().sprite = this.lineSprite;
        }
    }

    void UpdateUserNameText()
	{
		LocalizeUtil.SetText(this.nameText, RegisterPanel.Instance.Data.Name);
	}

	void Init()
	{
        UpdateUserNameText();

        // add the option for both dropdown list.
        var options = NationalitiesManager.Instance.GetCountryList();
        clubCountryDropdown.ClearOptions();
        playerCountryDropdown.ClearOptions();
        clubCountryDropdown.AddOptions(options);
        // The club dropdown is filled from GetCountryList and the player dropdown from
        // GetCountryOptions; FindCountryDropDownIndex searches the club dropdown's option texts.
        playerCountryDropdown.AddOptions(NationalitiesManager.Instance.GetCountryOptions());

        // Moving the value past the last option and clearing the captions leaves both countries
        // unselected, so Validate flags them until a country is chosen.
        SetNoSelection(playerCountryDropdown);
        SetNoSelection(clubCountryDropdown);
        playerCountryDropdown.captionText.text = string.Empty;
        clubCountryDropdown.captionText.text = string.Empty;
        playerCountryDropdown.captionImage.sprite = null;

        this.nameInputField.text = string.Empty;
        LocalizeUtil.SetText(this.nameInputField.textComponent, string.Empty);

        // Starts in the warning state with the register button off until the location lookup calls
        // Validate.
        this.SetWarning(true);
		this.registerButton.interactable = false;

		NationalitiesManager.Instance.GetCurrentCountry((UserGuestData data) =>
		{
			// The index found among the club dropdown's options is applied to the player dropdown;
			// an unknown country falls back to index 0.
			var index = this.FindCountryDropDownIndex(data.Country);
			if (index < 0)
			{
                Debug.LogWarning($"RegisterLocationPanel: unable to find countryIndex from the list, {data.Country}. Default country at index 0 in the list will be used instead.");
				index = 0;
			}
            playerCountryDropdown.value = index;
			// Only the club dropdown's caption is set, not its value, which is enough for Validate
			// because Validate checks captions.
			this.clubCountryDropdown.captionText.text = data.Country;

            // city.
            this.cityInputField.text = $"{data.Country}, {data.City}";
            this.clubCityInputfield.text = data.City;

            Validate();
			// Switched off again after Validate, so the button stays off until a later edit or
			// dropdown change re-runs Validate.
			this.registerButton.interactable = false;
		});
	}

	private void SetNoSelection(Dropdown dropdown)
	{
		// Example: with 10 countries, a blank 11th option lets value be set to 10; removing that
		// option leaves value one past the last index, 9.
		dropdown.options.Add(new Dropdown.OptionData());
		dropdown.value = dropdown.options.Count - 1;
		dropdown.options.RemoveAt(dropdown.options.Count - 1);
	}

	int FindCountryDropDownIndex(string country)
	{
        var countries = this.clubCountryDropdown.options;
        // Matches option text exactly and returns the first matching index, or -1 when none
        // matches.
        for (int i = 0, isize = countries.Count; i < isize; i++)
		{
			if (countries[i].text == country)
			{
				return i;
			}
		}

		return -1;
	}

	public void BackToPreviousPage()
	{
		// Disconnect Facebook
		if (FacebookHelper.Instance.IsLoggedIn) // Check if user is already connected (registering from the ongoing session) 
		{
			AuthenticationManager.Instance.LogoutFromFacebook();
		}

		RegisterPanel.Instance.PreviousPage();
	}

	public void SetShowEditGroup(bool isShow)
	{
		// Exactly one of the two city groups is shown at a time.
		this.cityNormalGroup.gameObject.SetActive(!isShow);
		this.cityEditGroup.gameObject.SetActive(isShow);
	}

	public void SetEnabledRegisterButton()
	{
		// Here an unselected dropdown is one whose value is 0, while Validate checks caption text.
		this.registerButton.interactable = nameInputField.text != string.Empty &&  
			this.playerCountryDropdown.value != 0 &&
            this.clubCountryDropdown.value != 0 &&
			clubCityInputfield.text != string.Empty;
	}

	/// <summary>
	/// Every field is checked even after one fails, so all empty fields are outlined together; a
	/// dropdown counts as empty when its caption text is empty.
	/// </summary>
	void Validate()
	{
        var isWarning = false;
        if (string.IsNullOrEmpty(nameInputField.text))
        {
            nameInputField.gameObject.GetComponent<Outline>().enabled = true;
            isWarning = true;
        }
        else
        {
            nameInputField.gameObject.GetComponent<Outline>().enabled = false;
        }

        if (string.IsNullOrEmpty(clubCityInputfield.text))
        {
            clubCityInputfield.gameObject.GetComponent<Outline>().enabled = true;
            isWarning = true;
        }
        else
        {
            clubCityInputfield.gameObject.GetComponent<Outline>().enabled = false;
        }

        if (string.IsNullOrEmpty(cityInputField.text))
        {
            cityInputField.gameObject.GetComponent<Outline>().enabled = true;
            isWarning = true;
        }
        else
        {
            cityInputField.gameObject.GetComponent<Outline>().enabled = false;
        }

        if (string.IsNullOrEmpty(playerCountryDropdown.captionText.text))
        {
            playerCountryDropdown.gameObject.GetComponent<Outline>().enabled = true;
            isWarning = true;
        }
        else
        {
            playerCountryDropdown.gameObject.GetComponent<Outline>().enabled = false;
        }

        if (string.IsNullOrEmpty(clubCountryDropdown.captionText.text))
        {
            clubCountryDropdown.gameObject.GetComponent<Outline>().enabled = true;
            isWarning = true;
        }
        else
        {
            clubCountryDropdown.gameObject.GetComponent<Outline>().enabled = false;
        }

		print("playerCountryDropdown.captionText.text " + this.playerCountryDropdown.captionText.text);
		this.warningText.gameObject.SetActive(isWarning);
		// The button needs every field filled, no check pending, and the last checked name free.
		registerButton.interactable = !isWarning && !this.isBusy && !this.isClubNameExist;
	}

	void SetData()
	{
		RegisterPanel.Instance.Data.ClubName = this.nameInputField.text;

		// The player country caption supplies both the nation ISO code and the country. The city
		// comes from NationUtil's data for that country, or "-" when there is none, not from the
		// city input fields.
		var country = this.playerCountryDropdown.captionText.text;
        RegisterPanel.Instance.Data.Nation = NationalitiesManager.Instance.FindISOCode(country);
		var data = Util.NationUtil.Instance.GetCountryData (country);
		string city = "-";
		if(data != null)
			city = data.City;

        RegisterPanel.Instance.Data.City = city;
        RegisterPanel.Instance.Data.Country = country;
	}

    /// <summary>
    /// Toggles the outlines on the four location fields and the warning text; the club name field's
    /// outline is left as it is.
    /// </summary>
    void SetWarning(bool isWarning)
    {
        this.playerCountryDropdown.gameObject.GetComponent<Outline>().enabled = isWarning;
        this.clubCountryDropdown.gameObject.GetComponent<Outline>().enabled = isWarning;
        this.cityInputField.gameObject.GetComponent<Outline>().enabled = isWarning;
        this.clubCityInputfield.gameObject.GetComponent<Outline>().enabled = isWarning;
        this.warningText.gameObject.SetActive(isWarning);
    }
	#region CountryCityInputField

	/// <summary>
	/// Attached by Start to the city input field; forwards each pointer click to OnClick when a
	/// handler is subscribed.
	/// </summary>
	class CountryCityInputField : MonoBehaviour, IPointerClickHandler
	{
		public event Action OnClick;

		public void OnPointerClick(PointerEventData eventData)
		{
			if (this.OnClick != null)
				this.OnClick();
		}
	}

	#endregion
}
