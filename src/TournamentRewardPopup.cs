/*
 * Shows a tournament result and animates any cash or token prize into the top menu when the popup
 * closes. SetContent stores the prize, picks a first-place, qualified or disqualified layout from
 * the finishing position, and notifies RateUsPopupUtil. Deactivate spends the stored prize on fly
 * animations, zeroes it, and notifies RateUsPopupUtil that the popup is hidden.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TournamentRewardPopup : BasePopup {
    [SerializeField] private TextMeshProUGUI titleText = null;
    [SerializeField] private TextMeshProUGUI descriptionText = null;
    [SerializeField] private TextMeshProUGUI cashText = null;
    [SerializeField] private TextMeshProUGUI tokenText = null;

    [SerializeField] private RectTransform prizeGroup = null;
    [SerializeField] private System.Collections.Generic.List<RectTransform> ImageGroup = null;
    [SerializeField] private Button facebookShareButton;

    /// <summary>
    /// Prize stored by SetContent and zeroed by Deactivate, so each prize animates only once.
    /// </summary>
    private decimal cash;
    private int token;

    private void Start() {
        facebookShareButton.onClick.AddListener(OnFacebookShareButtonClicked);
    }

    public override void Activate() {
        base.Activate();
        TopMenu.Instance.Menu.UpdateNotifications(new TimeSpan(0, 0, 0));
    }

    public override void Deactivate() {

        base.Deactivate();

        RectTransform rectTransform = GetComponent<RectTransform>();

        // The top menu counters start updating only when there is a prize to fly in.
        if (cash > 0 || token > 0) {
            TopMenu.Instance.StartUpdatingItemsAmount();
        }

        if (cash > 0) {
            #region refactor - add currency fly animation

            // The cast applies to cash before the division, so this is integer division. For
            // example, 2500 gives 2 icons and 500 gives 0, which is raised to 1.
            int multiplier = (int)cash / 1000;
            if (multiplier == 0) {
                multiplier = 1;
            }

            UIManager.inst.SetFlyObject(UIManager.IconType.Money, rectTransform, 0, multiplier, true);
            #endregion
        }

        if (token > 0) {
            // Flies one token icon per token won, so 5 tokens fly 5 icons.
            UIManager.inst.SetFlyObject(UIManager.IconType.Token, rectTransform, 0, token, true);
        }

        cash = 0;
        token = 0;

        RateUsPopupUtil.OnTournamentRewardPopupHidden();
    }

    private void SetFirstPlaceContent(decimal cash, int token) {
        prizeGroup.gameObject.SetActive(true);
        cashText.text = cash.FormatNumberToMillions();
        tokenText.text = token.ToString();

        // Hides every image group and then shows one, so exactly one result image is visible. This
        // layout shows index 0. Across the three layouts, ImageGroup needs at least three entries.
        foreach (RectTransform imageGroup in ImageGroup) {
            imageGroup.gameObject.SetActive(false);
        }
        ImageGroup[0].gameObject.SetActive(true);
        titleText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Reward.congrats);

        descriptionText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Reward.first_place);
    }

    private void SetQualifiedPlaceContent(decimal cash, int token) {
        prizeGroup.gameObject.SetActive(true);
        cashText.text = cash.FormatNumberToMillions();
        tokenText.text = token.ToString();

        foreach (RectTransform imageGroup in ImageGroup) {
            imageGroup.gameObject.SetActive(false);
        }
        ImageGroup[1].gameObject.SetActive(true);
        titleText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Reward.congrats);

        descriptionText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Reward.qualitfied_place);
    }

    private void SetDisqualifiedPlaceContent() {
        prizeGroup.gameObject.SetActive(false);

        foreach (RectTransform imageGroup in ImageGroup) {
            imageGroup.gameObject.SetActive(false);
        }
        ImageGroup[2].gameObject.SetActive(true);
        titleText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Reward.try_again);

        descriptionText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Reward.disqualified_place);
    }

    /// <summary>
    /// Positions map as follows: 1 is first place, 2 to 8 are qualified, and 9 or more are
    /// disqualified. For example, position 5 shows ImageGroup[1]. A position of 0 or less matches
    /// no branch and leaves the previous layout, but the prize is still stored and RateUsPopupUtil
    /// is still told.
    /// </summary>
    public void SetContent(int position, decimal cash = 0, int token = 0) {
        this.cash = cash;
        this.token = token;

        if (position == 1) {
            SetFirstPlaceContent(cash, token);
        } else if (position >= 2 && position <= 8) {
            SetQualifiedPlaceContent(cash, token);
        } else if (position >= 9) {
            SetDisqualifiedPlaceContent();
        }

        RateUsPopupUtil.OnTournamentRewardPopupShown(position);
    }
    public void OnFacebookShareButtonClicked() {

    }
}
