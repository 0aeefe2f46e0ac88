/*
 * A main-menu tab button that creates its page view on first use, turns toggle-on events into page
 * selection, and keeps its label, icon and notification badge in step with state. Start subscribes
 * to language changes, which OnDestroy removes, and hooks the Toggle. When a toggle turns on and
 * StayOnPage is null, OnPageSelected checks the live-match rule, logs time spent on the previous
 * page, records a screen visit and passes this button to the top menu. StayOnPage,
 * LastSelectedPage and the selection timestamp are static, so every button shares them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuButton : MonoBehaviour
{
	[SerializeField] private string pageName;
	[SerializeField] private Image icon;
	[SerializeField] private RectTransform notificationGroup;
	[SerializeField] private Text notificationText;
	[SerializeField] private Text buttonNameText;
	[SerializeField] private BaseContentCanvas prefab;//page view prefab
	[SerializeField] private Color enableColor;
	[SerializeField] private Color hilightColor;
	[SerializeField] private Color disableColor;

	private BaseContentCanvas content;//page view instance
	/// <summary>
	/// While this is non-null, turning a toggle on never calls OnPageSelected.
	/// </summary>
	private static string stayOnPage = null;

	public string PageName { get { return pageName; } }

	public static string StayOnPage
	{
		get
		{
			return stayOnPage;
		}
		set
		{
			stayOnPage = value;
		}
	}

	public static string LastSelectedPage
	{
		get;
		private set;
	} = null;

	public static DateTime OnPageSelectTimestamp
	{
		get;
		private set;
	}

	public static void ResetOnPageSelectTimestamp()
	{
		OnPageSelectTimestamp = DateTime.Now;
	}

	void Start()
	{
		SetTextColor();

		OnPageSelectTimestamp = DateTime.Now;
		SetMainButtonData();
		UpdateFont();
		Singleton<LocalizationManager>.Instance.OnLanguageChange += UpdateText;
		Singleton<LocalizationManager>.Instance.OnLanguageChange += UpdateFont;
		this.GetComponent<Toggle>().onValueChanged.AddListener (delegate(bool isOn) {
			SoundManager.Instance.Play ("click");
			if (isOn)
			{
				if (stayOnPage != null)//Don't do anything when stayPageOn is defined.
				{
					// For "squad", the squad content check runs instead, but selection is still
					// skipped whatever it returns.
					if (stayOnPage == "squad")
					{
						if (SquadContent.CheckSwitchPageWithoutSavingSquadChange(pageName))
						{
							return;
						}
					}
				}
				else
				{
					OnPageSelected();
				}
			}
            
		});
	}

	public void OnPageSelected()
	{
        if (!CanToggle())
        {
            ShowLiveMatchInProgressWarning();
            return;
        }

		// The duration must be taken before the timestamp is overwritten, and it belongs to
		// LastSelectedPage, not to this page.
		TimeSpan onPageDuration = DateTime.Now - OnPageSelectTimestamp;
		OnPageSelectTimestamp = DateTime.Now;

		AnalyticManager.Instance.ScreenVisit(pageName, "None");
		if (!string.IsNullOrEmpty(LastSelectedPage))
		{
			Debug.Log($"ExitPage: {{ page: {LastSelectedPage}, duration: {onPageDuration} }}");
		}
		LastSelectedPage = pageName;

		TopMenu.Instance.Menu.OnPageSelect(this.gameObject.GetComponent<MainMenuButton>());
	}

	public void SetTextColor()
	{
		// A toggle that is on gets the highlight color and one that is off gets the normal color,
		// but the disabled color overrides both. The icon follows only interactability and turns
		// translucent white when the toggle cannot be used.
		this.buttonNameText.color = this.GetComponent<Toggle>().isOn ? hilightColor : enableColor;
		if (!this.GetComponent<Toggle>().IsInteractable())
		{
			this.buttonNameText.color = disableColor;
		}
		icon.color = (this.GetComponent<Toggle>().IsInteractable()) ? enableColor : new Color(1, 1, 1, 0.58f);
	}

	private void Update()
	{
		SetTextColor();
	}
        
	void OnDestroy()
	{
		Singleton<LocalizationManager>.Instance.OnLanguageChange -= UpdateText;
		Singleton<LocalizationManager>.Instance.OnLanguageChange -= UpdateFont;
	}

	void UpdateText()
	{
		buttonNameText.text = Singleton<LocalizationManager>.Instance.GetText(pageName);
	}

	void UpdateFont()
	{
		LocalizeUtil.UpdateFont(buttonNameText);
	}

	public void SetMainButtonData()
	{
		icon.sprite = SpriteManager.GetSpriteByKey(pageName, SpriteManager.Category.Icon);
		UpdateText();
	}

	public BaseContentCanvas Content
	{
		get
		{
			// The Unity null check also counts a destroyed instance as missing, so the page view
			// is rebuilt on the next access. Copying the prefab name drops Unity's "(Clone)"
			// suffix.
			if (!content)
			{
				content = Instantiate(prefab);
				content.name = prefab.name;
				SoundManager.Instance.AddClickSoundsToAllButtons(content.transform);
			}

			return content;
		}
	}

	public void SetNotification(int notificationValue)
	{
		// A count of zero or less hides the whole badge. A count of 3 shows "3" on the number
		// sprite.
		if (notificationValue > 0)
		{
			notificationGroup.gameObject.SetActive(true);
			notificationText.gameObject.SetActive(true);
			notificationText.text = notificationValue.ToString();
			notificationGroup.GetComponent<Image>().sprite = TopMenu.Instance.Menu.iconNotificationNumber;
		}
		else
		{
			notificationGroup.gameObject.SetActive(false);
		}
	}

	public void SetWarningNotification()
	{
		// The badge stays visible but its number is hidden, so only the warning sprite shows.
		notificationGroup.gameObject.SetActive(true);
		notificationText.gameObject.SetActive(false);
		notificationGroup.GetComponent<Image>().sprite = TopMenu.Instance.Menu.iconNotificationWarning;
	}

	public void ResetNotification()
	{
		notificationGroup.gameObject.SetActive(false);
	}

    private void ShowLiveMatchInProgressWarning()
    {
        TopMenu.Instance.Menu.SetBackDropPopupText(Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Match.match_game_progress));
        TopMenu.Instance.Menu.PlayShowBackDropPopup();
    }

    private bool LiveMatchInPrgress()
    {
        LiveMatchData currentLiveMatchData = Singleton<MatchDataManager>.Instance.CurrentLiveMatchData;
        // Missing live-match data counts as no live match.
        return (currentLiveMatchData != null && currentLiveMatchData.matchData.IsLive);
    }

    private bool CanToggle()
    {
        // During a live match, once the tutorial is complete, only the "live" page can be
        // selected.
        return !LiveMatchInPrgress() || pageName == "live" || !TutorialManager.Instance.IsTutorialCompleted;
    }
}
