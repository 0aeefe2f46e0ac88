/*
 * Confirmation popup shown before a cup match. Activate takes the selected cup type from
 * CupMatchesUI and fills the localized title and button texts. The two buttons choose between
 * watching live and going straight to the result. Each sets the static isSkipLiveMatch, checks the
 * cup lock time, opens either a backdrop message or the matching animation popup, and logs the
 * choice to analytics.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

internal class CupConfirmPopup : BasePopup
{
    public static bool isSkipLiveMatch = false;
    [Header("LocalizeText")]
    [SerializeField]
    private TextMeshProUGUI titleText;
    [SerializeField]
    private TextMeshProUGUI managerLetsProceedText;
    [SerializeField]
    private TextMeshProUGUI viewLiveMatchText;
    [SerializeField]
    private TextMeshProUGUI seeResultText;
    private CupMatchType type = global::CupMatchType.Undefined;

    private void Start()
    {

    }

    public override void Activate()
    {
        base.Activate();
        SetType(CupMatchesUI.selectedCupType);
    }

    private void Update()
    {

    }

    public void SetType(CupMatchType type)
    {
        this.type = type;

        SetTitleText(type);

        managerLetsProceedText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.cup_confirm_lets_proceed);
        viewLiveMatchText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.cup_confirm_view_live_match);
        seeResultText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.cup_confirm_see_result);
    }

    private void SetTitleText(CupMatchType type)
    {
        var _cupName = LocalizationManager.Instance.GetText(NetworkKeys.GetCupMatchTypeKey(type));
        var _welcomeText = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.cup_confirm_welcome_title);

        // The localized welcome text is a format string whose placeholder receives the upper-cased
        // cup name.
        titleText.text = string.Format(_welcomeText, _cupName.ToUpper());
    }

    

    #region Matching
    public void OnCloseButtonClicked()
    {
        UIManager.inst.HidePopups();
    }

    public void OnViewLiveMatchButtonClicked()
    {
        // Static, so the live-or-skip choice outlives this popup; it is set before the branch, so
        // it changes even when the cup is locked.
        isSkipLiveMatch = false;
        // Once the lock time, compared in UTC, has passed, the popup closes and a localized
        // backdrop message replaces the matching popup; only the unlocked path informs the
        // notification manager.
        if (CupMatchesUI.cupLockTime < System.DateTime.UtcNow)
        {           
            Deactivate();
            TopMenu.Instance.Menu.SetBackDropPopupText(LocalizationManager.Instance.GetText("cup_cantplayunder5min"));
            TopMenu.Instance.Menu.PlayShowBackDropPopup();
        }
        else
        {
            CupMatchesUI.ShowPopup("CupMatchingAnimationPopup");
            LocalNotificationManager.Instance.InformPlayCupToday();
        }
        // Logged in both branches, including when the cup is locked.
        AnalyticManager.Instance.PlayCup(
            cupType: CupMatchesUI.selectedCupType,
            liveSkip: false,
            skipTiredPlayer: CupTiredPlayerPopup.skipTiredPlayer
            );
    }

    public void OnSeeResultButtonClicked()
    {
        isSkipLiveMatch = true;
        if (CupMatchesUI.cupLockTime < System.DateTime.UtcNow)
        {
            Deactivate();
            TopMenu.Instance.Menu.SetBackDropPopupText(LocalizationManager.Instance.GetText("cup_cantplayunder5min"));
            TopMenu.Instance.Menu.PlayShowBackDropPopup();
        }
        else
        {
            CupMatchesUI.ShowPopup("CupMatchingAnimationPopup");
            
        }
        AnalyticManager.Instance.PlayCup(
            cupType: CupMatchesUI.selectedCupType,
            liveSkip: true,
            skipTiredPlayer: CupTiredPlayerPopup.skipTiredPlayer
            ) ;
    }
    #endregion
}
