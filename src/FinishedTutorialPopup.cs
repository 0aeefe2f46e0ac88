/*
 * Shows localized description and button text with optional confetti. Calling EnableConfetti while
 * the component is enabled, with true or false, locks the close button and overlay closing for 1.5
 * seconds. Afterwards the close button follows the last value given to isClickCloseByOverlay,
 * while overlay closing stays off.
 */
using UnityEngine;
using System.Collections;

public class FinishedTutorialPopup : BasePopup {
    #region Inspector
    [SerializeField]
    private TMPro.TextMeshProUGUI descriptionText;
    [SerializeField]
    private TMPro.TextMeshProUGUI buttonText;
    [SerializeField]
    private  Transform confettiGroup;
    #endregion

    private bool isCloseOverlay;

    public void EnableConfetti(bool isEnable)
    {
        confettiGroup.gameObject.SetActive(isEnable);

        if(this.enabled)
        {
            StartCoroutine(DelayCloseButton());
        }
    }

    public void isClickCloseByOverlay(bool isEnable)
    {
        isCloseOverlay = isEnable;
        // isClickOverlayToclose and closeButton are not declared here, so they come from
        // BasePopup.
        isClickOverlayToclose = isEnable;
    }

    public void SetDescriptionText(string textKey)
    {
        descriptionText.text = Singleton<LocalizationManager>.Instance.GetText(textKey);
    }

    public void SetButtonText(string textKey)
    {
        buttonText.text = Singleton<LocalizationManager>.Instance.GetText(textKey);
    }

    private IEnumerator DelayCloseButton()
    {
        isClickOverlayToclose = false;
        closeButton.interactable = false;

        yield return new WaitForSeconds(1.5f);

        closeButton.interactable = isCloseOverlay;
    }
}
