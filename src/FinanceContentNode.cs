/*
 * Drives one card of the finance panel: a front and back toggle pair, sign and unsign buttons, and
 * a look that SetContent sets from a FinanceMode. Start wires the buttons. Signing or unsigning
 * first turns both toggles off and then raises OnSigned or OnUnsigned with this node, so a
 * listener shared across cards can tell which card was used.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using TMPro;

/// <summary>
/// Property of a FinaceNode. Each node should be manage a unique finance offer.
/// Used in the finance panel UI when the user open it.
/// </summary>
public class FinanceContentNode : MonoBehaviour {
    [SerializeField]
    private Toggle frontCard;

    [SerializeField]
    private Toggle backCard;

    [SerializeField]
    private Button backButton;

    [SerializeField]
    private Button signButton;

    [SerializeField]
    private Button unsignButton;

    [SerializeField]
    private CanvasGroup badgeGroup;

    [SerializeField]
    private Image tintImage;

    /// <summary>
    /// Written by SetContent and serialized, so it shows in the Inspector.
    /// </summary>
    [SerializeField]
    private bool isLock;

    /// <summary>
    /// Tint colours for tintImage: disableColor in Lock mode, enableColor when Unsigned, and
    /// signedColor in all three signed modes.
    /// </summary>
    [SerializeField]
    private Color disableColor;

    [SerializeField]
    private Color enableColor;

    [SerializeField]
    private Color signedColor;

    [SerializeField]
    protected RectTransform lockIcon;

    [SerializeField]
    protected TextMeshProUGUI signText;

    [SerializeField]
    protected TextMeshProUGUI descriptionText;

    [SerializeField]
    protected Image signatureImage;

    /// <summary>
    /// Both events pass this node as their argument.
    /// </summary>
    public OnSignedEvent OnSigned = new OnSignedEvent();
    public OnSignedEvent OnUnsigned = new OnSignedEvent();


    #region UI STATE

    public enum FinanceMode {
        Unsigned,               // Offer which has not been sign.
        Lock,                   // Locking state for offer which has been sign.
        Signed,                 // This offer has been sign but is not only offer which has been sign.
        SignedWithUnsignButton, // The only offer which has sign.
        SignedNormal            // Mascot offer which does not lock by other signed offer.
    }

    #endregion


    void Start() {
        // The back button turns off only the front toggle; the back toggle keeps its state.
        backButton.onClick.AddListener(() => {
            frontCard.isOn = false;
        });

        signButton.onClick.AddListener(() => {
            // Both toggles are already off when the listeners run.
            frontCard.isOn = false;
            backCard.isOn = false;

            OnSigned.Invoke(this);
        });

        unsignButton.onClick.AddListener(() => {
            frontCard.isOn = false;
            backCard.isOn = false;

            OnUnsigned.Invoke(this);
        });
    }

    /// <summary>
    /// Resetting here means the node starts with both toggles off the next time it is enabled.
    /// </summary>
    void OnDisable() {
        frontCard.isOn = false;
        backCard.isOn = false;
    }

    public void SetBackCardEnabled(bool isOn) {
        if (isOn) {
            // Needs an Animator on this GameObject with FlipToBack and FlipToFront triggers; if
            // none is attached, GetComponent returns null and SetTrigger throws.
            this.gameObject.GetComponent<Animator>().SetTrigger("FlipToBack");
            frontCard.isOn = true;
            backCard.isOn = true;
        } else {
            this.gameObject.GetComponent<Animator>().SetTrigger("FlipToFront");
            frontCard.isOn = false;
            backCard.isOn = false;
        }
    }

    /// <summary>
    /// Every case sets the lock icon, tint, badge alpha, signature, sign button interactability and
    /// the visibility of all three buttons. Apart from the sign text, the result therefore does not
    /// depend on the previous mode.
    /// </summary>
    public void SetContent(FinanceMode mode) {
        switch (mode) {
            case FinanceMode.Unsigned:
                lockIcon.gameObject.SetActive(false);
                tintImage.color = enableColor;
                badgeGroup.alpha = 1.0f;
                signatureImage.gameObject.SetActive(false);

                signButton.interactable = true;
                signText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Club.sign);

                unsignButton.gameObject.SetActive(false);
                backButton.gameObject.SetActive(true);
                signButton.gameObject.SetActive(true);
                break;
            // Lock does not set signText, so it keeps the
            // text from the previous mode.
            case FinanceMode.Lock:
                // The sign button stays visible but cannot be pressed, and the badge dims to 0.8
                // alpha.
                lockIcon.gameObject.SetActive(true);
                tintImage.color = disableColor;
                badgeGroup.alpha = 0.8f;
                signatureImage.gameObject.SetActive(false);

                signButton.interactable = false;

                unsignButton.gameObject.SetActive(false);
                backButton.gameObject.SetActive(true);
                signButton.gameObject.SetActive(true);
                break;
            case FinanceMode.Signed:
                lockIcon.gameObject.SetActive(false);
                tintImage.color = signedColor;
                badgeGroup.alpha = 1.0f;
                signatureImage.gameObject.SetActive(true);

                signButton.interactable = false;
                signText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Club.signed);

                unsignButton.gameObject.SetActive(false);
                backButton.gameObject.SetActive(false);
                signButton.gameObject.SetActive(false);
                break;
            // Produces the same look as Signed; the two differ only in the mode value passed in.
            case FinanceMode.SignedNormal:
                lockIcon.gameObject.SetActive(false);
                tintImage.color = signedColor;
                badgeGroup.alpha = 1.0f;
                signatureImage.gameObject.SetActive(true);

                signButton.interactable = false;
                signText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Club.signed);

                unsignButton.gameObject.SetActive(false);
                backButton.gameObject.SetActive(false);
                signButton.gameObject.SetActive(false);
                break;
            case FinanceMode.SignedWithUnsignButton:
                lockIcon.gameObject.SetActive(false);
                tintImage.color = signedColor;
                badgeGroup.alpha = 1.0f;
                signatureImage.gameObject.SetActive(true);

                signButton.interactable = false;
                signText.text = LocalizationManager.Instance.GetText(LocalizationKeys.Club.signed);

                // SignedWithUnsignButton is the only mode that shows the unsign button.
                unsignButton.gameObject.SetActive(true);
                backButton.gameObject.SetActive(false);
                signButton.gameObject.SetActive(false);
                break;
        }

        // isLock is true only in Lock mode.
        this.isLock = mode == FinanceMode.Lock;
    }


    /// <summary>
    /// A concrete subclass of the generic UnityEvent, which Unity needs in order to create and
    /// serialize it. Listeners receive the card that was signed or unsigned.
    /// </summary>
    public class OnSignedEvent : UnityEvent<FinanceContentNode> { }
}
