/*
 * Plays the cup daily reward sequence. SetData stores the five amounts and shows one slot for each
 * positive amount. Play then starts a screen animation, and the end of that animation reveals the
 * popup content. When the content animation finishes, the code waits two seconds, sends flying
 * reward icons toward the top menu, closes the popup and runs the one-shot closing callback.
 * RateUsPopupUtil is told when the reward popup is shown and when it is hidden.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CupDailyRewardPopup : BasePopup
{
    [SerializeField]
    private List<GameObject> rewardIcon;

    [SerializeField]
    private List<TextMeshProUGUI> rewardText;

    [Header("Popup")]
    [SerializeField]
    private CanvasGroup popupContent;

    [SerializeField]
    private Animator popupContent_Anim;

    [SerializeField]
    private AnimationFunction popup_AnimFunction;

    [Header("Screen Animation")]
    [SerializeField]
    private Transform screenContent;

    [SerializeField]
    private BatmanCustomAnimation batmanCustomAnimation;

    [SerializeField]
    private BatmanCustomAnimation anim_instance;

    [Header("Text")]
    [SerializeField]
    private TextMeshProUGUI reward_Text;

    [Header("Button")]
    [SerializeField]
    private Button facebookShareButton;

    private decimal cash;
    private int token;
    private int healthPack;
    private int morale;
    private int restPack;

    private UnityEngine.Events.UnityAction onClosedCallback;

    private void Start()
    {
        reward_Text.text = LocalizationManager.Instance.GetText(LocalizationKeys.Menu.new_gifts);
        popup_AnimFunction.OnFinished += ShowRewardPopupAnimFinish;
        this.isClickOverlayToclose = true;

        facebookShareButton.onClick.AddListener(OnFacebookShareButtonClicked);
    }

    /// <summary>
    /// The enum values double as list indexes, so rewardIcon and rewardText must each hold at least
    /// five entries in the order Cash, Token, HealthPack, EnergyPack, RestPack; morale is shown in
    /// the EnergyPack slot.
    /// </summary>
    private enum RewardType
    {
        Cash,
        Token,
        HealthPack,
        EnergyPack,
        RestPack
    }

    public void SetData(decimal cash, int token, int healthPack, int morale, int restPack)
    {
        this.cash = cash;
        this.token = token;
        this.healthPack = healthPack;
        this.morale = morale;
        this.restPack = restPack;

        // Every slot is hidden first so that slots from earlier data don't linger; SetData(0, 5,
        // 0, 0, 0) leaves only the Token icon and text visible, showing 5.
        rewardIcon.ForEach(icon =>
        {
            icon.SetActive(false);
        });

        rewardText.ForEach(text =>
        {
            text.gameObject.SetActive(false);
        });

        if (cash > 0)
        {
            rewardIcon[(int)RewardType.Cash].SetActive(true);
            rewardText[(int)RewardType.Cash].gameObject.SetActive(true);
            rewardText[(int)RewardType.Cash].text = cash.ToString();
        }

        if (token > 0)
        {
            rewardIcon[(int)RewardType.Token].SetActive(true);
            rewardText[(int)RewardType.Token].gameObject.SetActive(true);
            rewardText[(int)RewardType.Token].text = token.ToString();
        }

        if (healthPack > 0)
        {
            rewardIcon[(int)RewardType.HealthPack].SetActive(true);
            rewardText[(int)RewardType.HealthPack].gameObject.SetActive(true);
            rewardText[(int)RewardType.HealthPack].text = healthPack.ToString();
        }

        if (morale > 0)
        {
            rewardIcon[(int)RewardType.EnergyPack].SetActive(true);
            rewardText[(int)RewardType.EnergyPack].gameObject.SetActive(true);
            rewardText[(int)RewardType.EnergyPack].text = morale.ToString();
        }

        if (restPack > 0)
        {
            rewardIcon[(int)RewardType.RestPack].SetActive(true);
            rewardText[(int)RewardType.RestPack].gameObject.SetActive(true);
            rewardText[(int)RewardType.RestPack].text = restPack.ToString();
        }
    }

    public void SetOnClosedCallback(UnityEngine.Events.UnityAction callback)
    {
        onClosedCallback = callback;
    }

    public void Play()
    {
        // The animation is instantiated under screenContent only while the field is null. Later
        // calls reuse that instance and don't subscribe ShowRewardPopup again, so an instance
        // created here gets the handler once.
        if(batmanCustomAnimation == null)
        {
            batmanCustomAnimation = Instantiate(anim_instance, screenContent);

            batmanCustomAnimation.OnFinished += ShowRewardPopup;

            StartCoroutine(WaitForInstantiate());
        }
        else
        {
            StartCoroutine(WaitForInstantiate());
        }
    }

    IEnumerator WaitForInstantiate()
    {
        // Waits one scaled-time second before starting the animation.
        yield return new WaitForSeconds(1f);

        PlayAnimation();
    }

    private void PlayAnimation()
    {
        batmanCustomAnimation.StartAnimation();
    }

    private void ShowRewardPopup()
    {
        // Jumps to the Hide state first and then sets isShow to true; ShowRewardPopupAnimFinish
        // clears isShow later.
        popupContent_Anim.Play("Hide");
        popupContent_Anim.SetBool("isShow", true);

        RateUsPopupUtil.OnCupDailyRewardPopupShown();
    }

    public void ShowRewardPopupAnimFinish()
    {
        popupContent_Anim.SetBool("isShow", false);
        StartCoroutine(WaitForClosing());
    }

    IEnumerator WaitForClosing()
    {
        // Keeps the revealed rewards on screen for two seconds before the fly-out and the close.
        yield return new WaitForSeconds(2f);

        ShowRewardFlyingAnimation();
        Deactivate();
        RateUsPopupUtil.OnCupDailyRewardPopupHidden();
    }

    private void ShowRewardFlyingAnimation()
    {
        TopMenu.Instance.StartUpdatingItemsAmount();

        var popupRect = this.GetComponent<RectTransform>();
        var uiManager = UIManager.inst;

        // The popup's RectTransform is the starting point of each flying icon. Cash is cast to
        // int, so 1500.75 flies as 1500.
        if (token > 0)
        {
            uiManager.SetFlyObject(UIManager.IconType.Token, popupRect, token, 3);
        }
        if (cash > 0)
        {
            uiManager.SetFlyObject(UIManager.IconType.Money, popupRect, (int)cash, 3);
        }
        if (healthPack > 0)
        {
            uiManager.SetFlyObject(UIManager.IconType.Health, popupRect, healthPack, 3);
        }
        if (morale > 0)
        {
            uiManager.SetFlyObject(UIManager.IconType.Morale, popupRect, morale, 3);
        }
        if (restPack > 0)
        {
            uiManager.SetFlyObject(UIManager.IconType.Rest, popupRect, restPack, 3);
        }
    }

    public override void Deactivate()
    {
        popupContent_Anim.Play("Hide");
        popupContent_Anim.SetBool("isShow", false);
        base.Deactivate();

        // The callback is cleared after it runs, so it fires at most once for each
        // SetOnClosedCallback call.
        if (onClosedCallback != null)
        {
            onClosedCallback();
            onClosedCallback = null;
        }
    }

    public void OnFacebookShareButtonClicked()
    {
    }
}
