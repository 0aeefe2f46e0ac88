/*
 * Shows the first rating prompt. Later swaps this popup for RateUsImprovementPopup, while Rate now
 * opens the store URL, closes the popup and records through RateUsPopupUtil that the user has
 * rated. Labels are localized once in Start.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

internal class RateUsPopup : BasePopup
{
    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private Button laterButton;
    [SerializeField] private Button rateNowButton;
    [SerializeField] private TextMeshProUGUI laterText;
    [SerializeField] private TextMeshProUGUI rateNowText;

    /// <summary>
    /// Serialized, so a value set on the prefab or in the scene overrides this initializer.
    /// </summary>
    [SerializeField] private string googlePlayStoreUrl = "market://details?id=com.DalvaVo.CricketTycoon";

    private void Start() 
    {
        PrepareLocalization();

        laterButton.onClick.AddListener(OnLaterButtonClicked);
        rateNowButton.onClick.AddListener(OnRateNowButtonClicked);
    }

    private void PrepareLocalization()
    {
        titleText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.rate_us_title);
        laterText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.rate_us_later);
        rateNowText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.rate_us_rate_now);
    }

    private void OnLaterButtonClicked()
    {
        UIManager.inst.DespawnPopup("RateUsPopup");

        UIManager.inst.SpawnPopup("RateUsImprovementPopup");
    }

    private void OnRateNowButtonClicked()
    {
        Application.OpenURL(googlePlayStoreUrl);
        UIManager.inst.DespawnPopup("RateUsPopup");
        
        // Set after opening the URL, regardless of whether the user actually rates in the store.
        RateUsPopupUtil.SetRateStatus(true);
    }
}
