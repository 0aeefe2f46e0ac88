/*
 * Shows the end-of-cup result in one of two layouts: a reward view with one icon-and-count group
 * per positive resource plus confetti and a sound, or a no-reward view with a single message. The
 * caller fills the popup with SetGetReward or SetNoReward and may register a close callback with
 * SetOnClosedCallback. The done button goes through OnClickDoneButton to Deactivate, which closes
 * the base popup, invokes the stored callback if one is still set, and then notifies
 * RateUsPopupUtil. OnDisable drops the callback, so it only lasts until the popup is next
 * disabled.
 */
using UnityEngine;
using TMPro;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;
using UnityEngine.Events;

public class CupResultPopup : BasePopup 
{
    [Header("General Message")]
    [SerializeField] TextMeshProUGUI titleText;
    [SerializeField] TextMeshProUGUI mainMessageText;
    [SerializeField] TextMeshProUGUI placeText;

    [Header("Button")]
    [SerializeField] TextMeshProUGUI buttonText;
    [SerializeField] Button button;
    [SerializeField] Button facebookShareButton;

    [Header("Got Reward Text")]
    [SerializeField] TextMeshProUGUI rewardText;

    [Header("No Reward")]
    [SerializeField] TextMeshProUGUI noRewardText;

    [Header("Reward Icons and Texts")]
    [SerializeField] RectTransform rewardGroup;
    [SerializeField] TextMeshProUGUI moneyText;
    [SerializeField] TextMeshProUGUI tokenText;
    [SerializeField] TextMeshProUGUI healthText;
    [SerializeField] TextMeshProUGUI moraleText;
    [SerializeField] TextMeshProUGUI restsText;
    [SerializeField] GameObject moneyIcon;
    [SerializeField] GameObject tokenIcon;
    [SerializeField] GameObject healthIcon;
    [SerializeField] GameObject moraleIcon;
    [SerializeField] GameObject restsIcon;
    [SerializeField] GameObject tokenSpace; 
    [SerializeField] GameObject healthSpace; 
    [SerializeField] GameObject moraleSpace; 
    [SerializeField] GameObject restsSpace;

    [Header("Particle")]
    [SerializeField] GameObject confettiPrefab;

    private UnityAction onClosedCallback;

    private void Start() 
    {
	    button.onClick.AddListener(OnClickDoneButton);
	    facebookShareButton.onClick.AddListener(OnFacebookShareButtonClicked);
    }

    private void OnDisable()
    {
        onClosedCallback = null;
    }

    public override void Deactivate() 
    {
        base.Deactivate();

        if (onClosedCallback != null) 
        {
            onClosedCallback();
        }

        RateUsPopupUtil.OnCupResultPopupHidden();
    }

    public void OnClickDoneButton () 
    {
        // isClose comes from BasePopup; while it is set, extra clicks are ignored so Deactivate
        // and the callback do not run a second time.
        if (isClose)
            return;

	    Deactivate();
    }

    public void OnFacebookShareButtonClicked()
    {
    }

    public void SetOnClosedCallback(UnityAction onClosedCallback) 
    {
        this.onClosedCallback = onClosedCallback;
    }

    public void SetGetReward(string title, string mainMessage, string place, string button, string yourReward, int token = 0, decimal money = 0, int health = 0, int morale = 0, int rests = 0)
    {
        titleText.text = title;
        mainMessageText.text = mainMessage;
        placeText.text = place; 
        rewardText.text = yourReward; 
        buttonText.text = button;

        // showReward is reused for each resource, and the braces below are plain scope blocks, not
        // conditions. The text is always written, but zero or negative amounts hide the text, icon
        // and spacer. For example, token 0 and money 1500 leaves only the money group visible.
        bool showReward = token > 0;
        {
            tokenText.text = token.ToString();
            tokenText.gameObject.SetActive(showReward);
            tokenIcon.SetActive(showReward);
            tokenSpace.SetActive(showReward);
        }

        showReward = money > 0;
        {
            // Money is a decimal and is formatted with the FormatNumberToMillions extension; the
            // other counts use plain ToString.
            moneyText.text = money.FormatNumberToMillions();
            moneyText.gameObject.SetActive(showReward);
            moneyIcon.SetActive(showReward);
        }

        showReward = health > 0;
        {
            healthText.text = health.ToString();
            healthText.gameObject.SetActive(showReward);
            healthIcon.SetActive(showReward);
            healthSpace.SetActive(showReward);
        }

        showReward = morale > 0;
        {
            moraleText.text = morale.ToString();
            moraleText.gameObject.SetActive(showReward);
            moraleIcon.SetActive(showReward);
            moraleSpace.SetActive(showReward);
        }

        showReward = rests > 0;
        {
            restsText.text = rests.ToString();
            restsText.gameObject.SetActive(showReward);
            restsIcon.SetActive(showReward); 
            restsSpace.SetActive(showReward);
        }

        // The reward group is shown even when every amount is zero, in which case it appears
        // empty.
        rewardGroup.gameObject.SetActive(true);
        noRewardText.gameObject.SetActive(false);

        // The confetti object already exists in the popup and is toggled on here; it is not
        // instantiated.
        confettiPrefab.SetActive(true);

        SoundManager.Instance.Play("congrat");
    }

    public void SetNoReward(string title, string mainMessage, string place, string button, string noReward) 
    {
        titleText.text = title;
        mainMessageText.text = mainMessage;
        placeText.text = place; 
        noRewardText.text = noReward; 
        buttonText.text = button;

        rewardGroup.gameObject.SetActive(false);
        noRewardText.gameObject.SetActive(true);

        // Confetti is switched off so a popup previously used for a reward does not keep it. No
        // sound plays on this path.
        confettiPrefab.SetActive(false);
    }
}
