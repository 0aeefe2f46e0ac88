/*
 * Shows a thank-you message after rating, filling its text from the localization manager when the
 * popup starts.
 */
using TMPro;
using UnityEngine;

internal class RateUsResultPopup : BasePopup
{
    [SerializeField]
    private TextMeshProUGUI thankyouText;

    private void Start()
    {
        PrepareLocalization();
    }

    private void PrepareLocalization()
    {
        thankyouText.text = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.rate_us_result_thank_you);
    }
}
