/*
 * Shows a purchase popup for one club jersey. SetJerseyBuyPopupData fills in the name, price,
 * owned count, shirt preview and tag, and chooses between the buy, free and club-fame lock
 * buttons. A purchase first checks gold coins, then adds the jersey. It then waits under a loader
 * until JerseyManager finishes preparing the club jersey. Only after that does it show the
 * received popup, run the caller's callback, deactivate and call SquadManager.ReverseChange.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuyJerseyPopup : BasePopup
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
    /// Tag category for the current jersey. SetJerseyBuyPopupData sets it and updateTag displays
    /// it.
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
    private TextMeshProUGUI JerseyNameText;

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
    private SetJerseyTemplate Jersey;

    [SerializeField]
    private string JerseyName;

    [SerializeField]
    private string PremiumJerseyName;

    [SerializeField]
    private RectTransform UnlockNotification;

    /// <summary>
    /// Jersey stored by SetJerseyBuyPopupData. buyJersey and showUIClubFame depend on it being set
    /// first.
    /// </summary>
    private ClubJerseyData jerseyData;

    private Action callback;

    /// <summary>
    /// Running notification coroutine. The coroutine clears this itself when it finishes, so
    /// OnDisable only acts while the notification is actually showing.
    /// </summary>
    private Coroutine showbackdropPopupCoroutine;

    private void Start()
    {
        updateTag();

        BuyButton.onClick.AddListener(buyJersey);
        FreeButton.onClick.AddListener(buyJersey);

        ClubFameLockButton.onClick.AddListener(clubFameToUnlock);
    }

    private void OnDisable()
    {
        if (showbackdropPopupCoroutine != null)
        {
            UnlockNotification.gameObject.SetActive(false);
            StopCoroutine(showbackdropPopupCoroutine);
            showbackdropPopupCoroutine = null;
        }
    }

    private void updateTag()
    {
        // Only OFFICIAL, PREMIUM, FREE and CLUBFAME show the tag image, each with its own sprite.
        // NONE and REGULAR hide it.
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

    public void SetJerseyBuyPopupData(ClubJerseyData data, Action callbackAction = null)
    {
        jerseyData = data;
        callback =  callbackAction;

        JerseyNameText.text = data.Name;
        PriceText.text = jerseyData.TokenPrice.ToString();

        itemClass = JerseyManager.GetTagByData(jerseyData);

        // A price of 0 or less shows the free button, and a positive price shows the buy button.
        // The club-fame branch below can replace these.
        BuyButton.gameObject.SetActive(data.TokenPrice > 0);
        FreeButton.gameObject.SetActive(data.TokenPrice <= 0);

        // The owned count appears only for preset jerseys, read from club data by jersey ID.
        if (jerseyData.IsPreset)
        {
            AmountText.text = Singleton<UserManager>.Instance.ClubData.GetJerseyOwnedById(data.ID).ToString();
            OwnedText.gameObject.SetActive(true);
        }
        else
        {
            AmountText.text = string.Empty;
            OwnedText.gameObject.SetActive(false);
        }

        Jersey.SetShirtPattern(jerseyData);

        // Fame UI is reset to hidden so that values from a previously shown jersey do not carry
        // over. It is revealed only when FameToUnlock is above the club's fame. For example, 1000
        // required with 750 owned displays "Club Fame: 750/1000".
        ClubFameText.gameObject.SetActive(false);
        ClubFameDateText.gameObject.SetActive(false);
        ClubFameLockButton.gameObject.SetActive(false);

        if (data.FameToUnlock > 0 && Singleton<UserManager>.Instance.ClubData.ClubFame < data.FameToUnlock)
        {
            setClubFameData(data.FameToUnlock);

            showUIClubFame(!data.IsLocked, Singleton<UserManager>.Instance.ClubData.GetJerseyOwnedById(data.ID) > 0);
        }

        updateTag();
    }

    private void showUIClubFame(bool isLock, bool isHaveOwned)
    {
        // A true isLock swaps both purchase buttons for the lock button. A false one restores them
        // by price: buy above 0, free at exactly 0. Owning the jersey hides the fame texts, and
        // not owning it clears the owned count.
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
            BuyButton.gameObject.SetActive(jerseyData.TokenPrice > 0);
            FreeButton.gameObject.SetActive(jerseyData.TokenPrice == 0);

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

    private void buyJersey()
    {
        // A coin balance below the price opens the token pack popup instead of buying. For
        // example, 40 coins for a 50-coin jersey stops here.
        if (Singleton<UserManager>.Instance.UserData.goldCoin < jerseyData.TokenPrice)
        {
            UIManager.inst.SpawnPopup("TokenPackPopup");
            return;
        }

        // Nested completion: the jersey is added first, then the texture check runs, and only then
        // does the success popup appear.
        ClubJerseyHelper.AddNewJersey(jerseyData, delegate
        {
            StartCoroutine(CheckingJerseyTexture(delegate 
            {
                JerseyGetPopup jerseyGetPopup = (JerseyGetPopup)UIManager.inst.SpawnPopup("JerseyGetPopup");
                jerseyGetPopup.SetJerseyData(jerseyData);
                jerseyGetPopup.SetBackDropText("Item purchased successfully");

                if (callback != null)
                {
                    callback();
                }

                Deactivate();
                // Called after the popup has deactivated, as the last step of a successful
                // purchase.
                SquadManager.ReverseChange();
            }));
        });
    }

    /// <summary>
    /// Shows the loader and asks JerseyManager to prepare the club jersey. WaitWhile checks isBusy
    /// once per frame, so callBack runs only on the first frame where isBusy is false, after the
    /// loader is hidden.
    /// </summary>
    private IEnumerator CheckingJerseyTexture(Action callBack)
    {
        LoaderPopup.Show();

        JerseyManager.inst.PrepareToSaveClubJersey(null);
        yield return new WaitWhile(() => JerseyManager.inst.isBusy);

        LoaderPopup.Hide();

        callBack();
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
        // Displays the notification for 1.5 seconds of unscaled time, then clears the handle so
        // OnDisable has nothing left to stop.
        UnlockNotification.gameObject.SetActive(true);
        yield return new WaitForSecondsRealtime(1.5f);
        UnlockNotification.gameObject.SetActive(false);
        showbackdropPopupCoroutine = null;
    }
}
