/*
 * Shows a comparison between the player's club and an opponent in three tabs: overview, shelf and
 * squad. Awake publishes the popup through a static Instance, and Start localizes the tab labels.
 * Each time the popup is enabled it resets to the overview tab. SetPopUpData pushes both clubs'
 * data into the tab contents.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ClubComparePopup : BasePopup
{
    [SerializeField]
    private Toggle overviewTab;

    [SerializeField]
    private Toggle shelfTab;

    [SerializeField]
    private Toggle squadTab;

    [SerializeField]
    private OverviewClubCompareContent overviewContent;

    [SerializeField]
    private ShelfClubCompareContent shelfContent;

    [SerializeField]
    private SquadClubCompareContent squadContent;

    [SerializeField]
    private TextMeshProUGUI title;

    [SerializeField]
    private SetEmblemTemplate emblem;

    [SerializeField]
    private RectTransform loadingAnimation;

    [SerializeField]
    private Color enableTabColor;

    [SerializeField]
    private Color disableTabColor; 

    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened popup.
    /// </summary>
    private static ClubComparePopup instance;

    public static ClubComparePopup Instance
    {
        get
        {
            return instance;
        }
    }

    private Tab currentTab = Tab.Overview;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Each tab label is the first TextMeshProUGUI found under its toggle. The same lookup is
        // used later to recolor it.
        LocalizationManager localeManager = Singleton<LocalizationManager>.Instance;

        TextMeshProUGUI overviewText = overviewTab.GetComponentInChildren<TextMeshProUGUI>();
        overviewText.text = localeManager.GetText(LocalizationKeys.Menu.overview);

        TextMeshProUGUI shelfText =shelfTab.GetComponentInChildren<TextMeshProUGUI>();
        shelfText.text = localeManager.GetText(LocalizationKeys.Menu.shelf);

        TextMeshProUGUI squadText = squadTab.GetComponentInChildren<TextMeshProUGUI>();
        squadText.text = localeManager.GetText(LocalizationKeys.Menu.squad);
    }

    private void OnEnable()
    {
        // Opening the popup always returns to the overview tab, whichever tab was last selected.
        overviewTab.isOn = true;
        shelfTab.isOn = false;
        squadTab.isOn = false;
        SetSwitchContent();
    }

    /// <summary>
    /// Each content panel follows its own toggle independently, and its label takes the enabled or
    /// disabled color to match. If several toggles were on at once, several panels would show.
    /// </summary>
    public void SetSwitchContent()
    {
        overviewContent.gameObject.SetActive(overviewTab.isOn);
        overviewTab.GetComponentInChildren<TextMeshProUGUI>().color = overviewTab.isOn ? enableTabColor : disableTabColor;

        shelfContent.gameObject.SetActive(shelfTab.isOn);
        shelfTab.GetComponentInChildren<TextMeshProUGUI>().color = shelfTab.isOn ? enableTabColor : disableTabColor;

        squadContent.gameObject.SetActive(squadTab.isOn);
        squadTab.GetComponentInChildren<TextMeshProUGUI>().color = squadTab.isOn ? enableTabColor : disableTabColor;
    }
    /// <summary>
    /// The title and emblem show the away club. Overview compares both clubs, shelf shows only the
    /// away club, and squad also receives the opponent's ID.
    /// </summary>
    public void SetPopUpData(ClubCompareData homeClub, ClubCompareData awayClub, System.Guid opponentClubID)
    {
        title.text = awayClub.ClubName;
        emblem.SetEmblemPattern(awayClub.ActiveEmblem);
        

        overviewContent.SetData(homeClub, awayClub);
        shelfContent.SetShelfData(awayClub);
        squadContent.LoadClubCompareData(awayClub, opponentClubID);
    }

    private enum Tab
    {
        Overview,
        Shelf,
        Squad
    }
}
