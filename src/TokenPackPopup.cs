/*
 * Runs the token purchase popup: tabs, localized titles, store prices, purchases and a timed
 * warning banner. OnEnable resets the tabs to buy and jersey and applies them through
 * SetMainToggle and SetOfficialToggle. It then writes store prices into each active
 * TokenPackageDetail. AddToken sends a purchase to Purchaser and uses IsBusy to block a second one
 * until the callback returns. The callback closes this popup, reports analytics and, on success,
 * shows a thank-you message whose callback updates the user's items and starts the token fly
 * animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TokenPackPopup : BasePopup {
    /// <summary>
    /// Number of seconds PlayWarningGroup keeps the warning banner visible before hiding it.
    /// </summary>
    [SerializeField] private float openWarningTime = 2.5f;

    [SerializeField] private Toggle buyTokenToggle = null;
    [SerializeField] private Toggle officialToggle = null;
    [SerializeField] private Toggle freeTokenToggle = null;
    [SerializeField] private RectTransform buyTokenContent = null;
    [SerializeField] private RectTransform officialContent = null;
    [SerializeField] private RectTransform freeTokenContent = null;

    /// <summary>
    /// Package buttons searched by GetTokenAmountUsingSKU. Each one needs a TokenPackageDetail
    /// component.
    /// </summary>
    [SerializeField] private List<Button> nodeButton = null;
    [SerializeField] private RectTransform warningGroup = null;
    [SerializeField] private Text warningText = null;

    [SerializeField] private Toggle jerseyToggle = null;
    [SerializeField] private Toggle emblemToggle = null;
    [SerializeField] private RectTransform jerseyContent = null;
    [SerializeField] private RectTransform emblemContent = null;

    [SerializeField] private Color enableGrayTextColor = new Color();
    [SerializeField] private Color enableGreenTextColor = new Color();
    [SerializeField] private Color disableGrayTextColor = new Color();

    [SerializeField] private Text titleText = null;
    [SerializeField] private Text tabTitleText = null;

    [SerializeField] private RectTransform earlyAccessGroup = null;

    /// <summary>
    /// Set by AddToken and cleared only in the purchase callback, so taps made while a purchase is
    /// pending are ignored.
    /// </summary>
    private bool IsBusy;

    private float timeToAutoCloseMessagePopupAfterPurchased = 5f;

    void Start() {
        isClickOverlayToclose = false;
    }

    void OnEnable() {
        // Resets the tabs every time the popup opens. The SetMainToggle and SetOfficialToggle
        // calls below then sync colors and content with these states.
        buyTokenToggle.isOn = true;
        jerseyToggle.isOn = true;
        SetMainToggle();
        SetOfficialToggle();

        // Runs after SetMainToggle, so buyTokenContent is already active. GetComponentsInChildren
        // without includeInactive skips packages under inactive objects.
        var tokenPackageDetails = GetComponentsInChildren<TokenPackageDetail>();

        foreach (var tokenPackage in tokenPackageDetails) {

            string price = Purchaser.Instance.GetPriceString(tokenPackage.SKU);
            // A null price keeps the label's existing text.
            if (price != null) {
                tokenPackage.PriceText.text = price;

            }

        }

        LocalizationManager localizationManager = LocalizationManager.Instance;
        titleText.text = localizationManager.GetText(LocalizationKeys.Menu.tokens_title);
        tabTitleText.text = localizationManager.GetText(LocalizationKeys.Menu.buy_tokens);


        if (earlyAccessGroup != null) {
            earlyAccessGroup.gameObject.SetActive(false);
        } else {
            Debug.LogWarning("TokenPackPopup: earlyAccessGroup reference missing on ANDROID.");
        }

    }

    /// <summary>
    /// Returns the TokenAmount of the first button whose SKU matches exactly, or -1 with a logged
    /// error when none matches.
    /// </summary>
    public int GetTokenAmountUsingSKU(string sku) {

        for (int i = 0; i < nodeButton.Count; i++) {
            var tokenPackageData = nodeButton[i].GetComponent<TokenPackageDetail>();

            if (tokenPackageData.SKU.Equals(sku)) {
                return tokenPackageData.TokenAmount;
            }
        }

        Debug.LogError("TokenPackPopup: unable to find a proper TokenAmount for sku: " + sku);
        return -1;
    }

    /// <summary>
    /// Each tab label gets the enabled gray when its toggle is on and the disabled gray when it is
    /// off. Each content panel is shown only while its toggle is on.
    /// </summary>
    public void SetMainToggle() {

        buyTokenToggle.GetComponentInChildren<Text>().color = buyTokenToggle.isOn ? enableGrayTextColor : disableGrayTextColor;
        officialToggle.GetComponentInChildren<Text>().color = officialToggle.isOn ? enableGrayTextColor : disableGrayTextColor;
        freeTokenToggle.GetComponentInChildren<Text>().color = freeTokenToggle.isOn ? enableGrayTextColor : disableGrayTextColor;

        buyTokenContent.gameObject.SetActive(buyTokenToggle.isOn);
        officialContent.gameObject.SetActive(officialToggle.isOn);
        freeTokenContent.gameObject.SetActive(freeTokenToggle.isOn);
    }

    /// <summary>
    /// Same pattern as SetMainToggle, but for the jersey and emblem sub-tabs, which use TextMeshPro
    /// labels and the green enabled color.
    /// </summary>
    public void SetOfficialToggle() {

        jerseyToggle.GetComponentInChildren<TMPro.TextMeshProUGUI>().color = jerseyToggle.isOn ? enableGreenTextColor : disableGrayTextColor;
        emblemToggle.GetComponentInChildren<TMPro.TextMeshProUGUI>().color = emblemToggle.isOn ? enableGreenTextColor : disableGrayTextColor;

        jerseyContent.gameObject.SetActive(jerseyToggle.isOn);
        emblemContent.gameObject.SetActive(emblemToggle.isOn);
    }

    public void AddToken(TokenPackageDetail item) {

        if (IsBusy) {
            return;
        }

        LoaderPopup.Show();

        IsBusy = true;

        Debug.Log(item.name);

        TokenPackageDetail tokenDetail = item.GetComponent<TokenPackageDetail>();

        Debug.Log("TokenPackPopup: Start making purchase from calling AddToken(item).");

        // The gold balance is read before the purchase so analytics receives the amount held
        // beforehand.
        int currentTokens = UserManager.Instance.UserData.goldCoin;

        Purchaser.Instance.MakePurchase(tokenDetail.SKU, (bool success, JObject data) => {

            IsBusy = false;

            LoaderPopup.Hide();

            // The popup is despawned whether the purchase succeeded or failed. Analytics logs both
            // outcomes with the success flag.
            UIManager.inst.DespawnPopup("TokenPackPopup");

            AnalyticManager.Instance.TokensPurchased(tokenDetail.TokenAmount, currentTokens, tokenDetail.SKU, success);

            if (success) {

                var messagePopup = (MessagePopup)UIManager.inst.SpawnPopup("MessagePopup");
                SoundManager.Instance.Play("congrat");
                messagePopup.Show(
                    "TOKEN PURCHASED",
                    "Thank you for purchasing " + tokenDetail.TokenAmount + " Tokens",
                    () => {
                        // Runs when the message popup invokes its callback. It stops if this
                        // component no longer has a RectTransform or UIManager is gone, because
                        // both are needed for the fly animation.
                        RectTransform transform = GetComponent<RectTransform>();

                        if (transform == null) {
                            return;
                        }

                        UIManager uiManager = UIManager.inst;
                        if (uiManager == null) {
                            return;
                        }

                        TopMenu.Instance.StartUpdatingItemsAmount();
                        UserManager.Instance.UpdateInAppItemsAmount(data, false);

                        // UIManager picks how many icons to fly for this token amount, and they
                        // fly from this popup's RectTransform.
                        int flyObjectCount = uiManager.GetProperFlyingObjectAmount(tokenDetail.TokenAmount);
                        uiManager.SetFlyObject(UIManager.IconType.Token, transform, tokenDetail.TokenAmount, flyObjectCount);
                    }
                );
            }
        });
    }

    /// <summary>
    /// StartCoroutine needs this popup's GameObject to be active.
    /// </summary>
    public void ShowWarningGroup() {
        warningText.text = "We don't have enough tokens to sign the player. purchase more tokens to sign him.";
        StartCoroutine(PlayWarningGroup());
    }

    IEnumerator PlayWarningGroup() {
        warningGroup.gameObject.SetActive(true);
        yield return new WaitForSeconds(openWarningTime);
        warningGroup.gameObject.SetActive(false);
    }
}
