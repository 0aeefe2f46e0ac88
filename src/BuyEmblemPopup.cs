/*
 * Shows a purchase popup for one club emblem. SetEmblemBuyPopupData fills in the name, price,
 * owned count, emblem preview and tag, then decides which of the buy, free and club-fame lock
 * buttons are visible. Start wires both purchase buttons to buyEmblem and the lock button to a
 * short timed unlock notification. buyEmblem reads the stored emblemData, so the data setter must
 * run before a purchase button can be pressed.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuyEmblemPopup : BasePopup
{
    [SerializeField]
    private Sprite premiumTag;

    [SerializeField]
    private Sprite officialTag;

    [SerializeField]
    private Sprite freeTag;

    [SerializeField]
    private Sprite clubFameTag;

    /// <summary>
    /// Tag category for the current emblem. SetEmblemBuyPopupData overwrites it and updateTag
    /// renders it.
    /// </summary>
    [SerializeField]
    protected ShopItemClass itemClass = ShopItemClass.NONE;

    [SerializeField]
    private Button BuyButton;

    [SerializeField]
    private Button FreeButton;

    [SerializeField]
    private Button ClubFameLockButton;

    [SerializeField]
    private Image TagImage;

    [SerializeField]
    private TextMeshProUGUI EmblemNameText;

    [SerializeField]
    private TextMeshProUGUI PriceText;

    [SerializeField]
    private TextMeshProUGUI OwnedText;

    [SerializeField]
    private TextMeshProUGUI AmountText;

    [SerializeField]
    private TextMeshProUGUI ClubFameText;

    [SerializeField]
    private TextMeshProUGUI ClubFameDateText;

    [SerializeField]
    private SetEmblemTemplate Emblem;

    [SerializeField]
    private string EmblemName;

    [SerializeField]
    private string PremiumEmblemName;

    [SerializeField]
    private RectTransform UnlockNotification;

    /// <summary>
    /// Emblem passed to SetEmblemBuyPopupData. buyEmblem and showUIClubFame read its price from
    /// here.
    /// </summary>
    private ClubEmblemData emblemData;

    /// <summary>
    /// Optional action run after a successful purchase, before the popup deactivates.
    /// </summary>
    private Action callback;

    /// <summary>
    /// Handle of the unlock-notification coroutine, kept so that OnDisable can stop it.
    /// </summary>
    private Coroutine showbackdropPopupCoroutine;

    private void Start()
    {
        updateTag();

        BuyButton.onClick.AddListener(buyEmblem);
        FreeButton.onClick.AddListener(buyEmblem);

        ClubFameLockButton.onClick.AddListener(clubFameToUnlock);
    }

    private void OnDisable()
    {
        // If the popup closes while the notification is showing, this hides the notification at
        // once and stops its timer, so it is not still visible when the popup next opens.
        if (showbackdropPopupCoroutine != null)
        {
            UnlockNotification.gameObject.SetActive(false);
            StopCoroutine(showbackdropPopupCoroutine);
            showbackdropPopupCoroutine = null;
        }
    }

    private void updateTag()
    {
        // NONE and REGULAR hide the tag image, and each other listed class shows it with its own
        // sprite. A value not listed here leaves the image unchanged.
        switch (itemClass)
        {
            case ShopItemClass.NONE:
                TagImage.gameObject.SetActive(false);
                break;
            case ShopItemClass.REGULAR:
                TagImage.gameObject.SetActive(false);
                break;
            case ShopItemClass.OFFICIAL:
                TagImage.gameObject.SetActive(true);
                TagImage.sprite = officialTag;
                break;
            case ShopItemClass.PREMIUM:
                TagImage.gameObject.SetActive(true);
                TagImage.sprite = premiumTag;
                break;
            case ShopItemClass.FREE:
                TagImage.gameObject.SetActive(true);
                TagImage.sprite = freeTag;
                break;
            case ShopItemClass.CLUBFAME:
                TagImage.gameObject.SetActive(true);
                TagImage.sprite = clubFameTag;
                break;
        }
    }

    public void SetEmblemBuyPopupData(ClubEmblemData data, Action callbackAction = null)
    {
        emblemData = data;
        callback = callbackAction;

        EmblemNameText.text = data.Name;
        PriceText.text = emblemData.TokenPrice.ToString();

        // The class is only recorded here. The updateTag call at the end of this method applies it
        // to the image.
        itemClass = EmblemManager.GetTagByData(emblemData);

        // A positive price shows the buy button, and a price of 0 or less shows the free button
        // instead. The club-fame branch below can override both.
        BuyButton.gameObject.SetActive(data.TokenPrice > 0);
        FreeButton.gameObject.SetActive(data.TokenPrice <= 0);

        // Only preset emblems show an owned count, looked up by emblem ID in the player's club
        // data.
        if (emblemData.IsPreset)
        {
            AmountText.text = Singleton<UserManager>.Instance.ClubData.GetEmblemOwnedById(emblemData.ID).ToString();
            OwnedText.gameObject.SetActive(true);
        }
        else
        {
            AmountText.text = string.Empty;
            OwnedText.gameObject.SetActive(false);
        }

        Emblem.SetEmblemPattern(emblemData);

        // Club-fame UI starts hidden and appears only when the emblem needs more fame than the
        // club has. For example, FameToUnlock 500 with ClubFame 320 shows "Club Fame: 320/500",
        // while ClubFame 500 or FameToUnlock 0 leaves it hidden.
        ClubFameText.gameObject.SetActive(false);
        ClubFameDateText.gameObject.SetActive(false);
        ClubFameLockButton.gameObject.SetActive(false);
        if (data.FameToUnlock > 0 && Singleton<UserManager>.Instance.ClubData.ClubFame < data.FameToUnlock)
        {
            setClubFameData(data.FameToUnlock);

            showUIClubFame(!data.IsLocked, Singleton<UserManager>.Instance.ClubData.GetEmblemOwnedById(data.ID) > 0);
        }

        updateTag();
    }

    private void showUIClubFame(bool isLock, bool isHaveOwned)
    {
        // When isLock is true, the lock button replaces both purchase buttons. Otherwise the
        // buttons follow the price: buy above 0, free at exactly 0. In both branches an owned
        // emblem hides the fame texts, and an unowned one clears the owned count.
        if (isLock)
        {
            ClubFameLockButton.gameObject.SetActive(true);
            BuyButton.gameObject.SetActive(false);
            FreeButton.gameObject.SetActive(false);

            if (isHaveOwned)
            {
                ClubFameText.gameObject.SetActive(false);
                ClubFameDateText.gameObject.SetActive(false);
            }
            else
            {
                AmountText.text = string.Empty;
                OwnedText.gameObject.SetActive(false);
            }
        }
        else
        {
            ClubFameLockButton.gameObject.SetActive(false);
            BuyButton.gameObject.SetActive(emblemData.TokenPrice > 0);
            FreeButton.gameObject.SetActive(emblemData.TokenPrice == 0);

            if (isHaveOwned)
            {
                ClubFameText.gameObject.SetActive(false);
                ClubFameDateText.gameObject.SetActive(false);
            }
            else
            {
                AmountText.text = string.Empty;
                OwnedText.gameObject.SetActive(false);
            }
        }
    }

    private void setClubFameData(long unlockFame)
    {
        ClubFameText.text = string.Format("Club Fame: {0}/{1}", Singleton<UserManager>.Instance.ClubData.ClubFame, unlockFame);
        ClubFameText.gameObject.SetActive(true);
        ClubFameDateText.gameObject.SetActive(false);
    }

    private void setClubFameEventData(DateTime endTime, long fame, long unlockFame)
    {
        ClubFameText.text = string.Format("Club Fame: {0}/{1}", fame, unlockFame);
        ClubFameDateText.text = string.Format("End Time: {0} {1} {2}", endTime.Day, endTime.ToString("MMMM"), endTime.Year);
        ClubFameText.gameObject.SetActive(true);
        ClubFameDateText.gameObject.SetActive(true);
    }

    private void buyEmblem()
    {
        // Too few gold coins opens the token pack popup and returns. For example, 80 coins against
        // a price of 100 never reaches AddNewEmblem.
        if (Singleton<UserManager>.Instance.UserData.goldCoin < emblemData.TokenPrice)
        {
            UIManager.inst.SpawnPopup("TokenPackPopup");
            return;
        }

        // The delegate runs once the emblem has been added. It shows the received popup, runs the
        // callback, and only then deactivates this popup.
        ClubEmblemHelper.AddNewEmblem(emblemData, delegate
        {
            EmblemGetPopup emblemGetPopup = (EmblemGetPopup)UIManager.inst.SpawnPopup("EmblemGetPopup");
            emblemGetPopup.SetEmblemData(emblemData);

            if (callback != null)
            {
                callback();
            }
            
            Deactivate();
        });
    }

    private void clubFameToUnlock()
    {
        PlayShowBackDropPopup();
    }

    public void PlayShowBackDropPopup()
    {
        showbackdropPopupCoroutine = StartCoroutine(ShowbackdropPopup());
    }

    private IEnumerator ShowbackdropPopup()
    {
        // Uses real time, so the 1.5-second display is not stretched or paused by Time.timeScale.
        UnlockNotification.gameObject.SetActive(true);
        yield return new WaitForSecondsRealtime(1.5f);
        UnlockNotification.gameObject.SetActive(false);
    }
}
