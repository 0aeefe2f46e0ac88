/*
 * Shop tile that shows either a jersey or an emblem, with its name, token price, owned count, tag
 * badge, and club-fame lock panels, and opens a buy popup when pressed. Each Set...ItemNodeData
 * method switches which preview is visible and stores the item's ID. It also passes the matching
 * Update...OwnedValue method to the buy popup, so the owned count is re-read from club data by
 * that ID. CLUBFAME items are removed from view by deactivating the whole node.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class ClubShopItemNode : MonoBehaviour
{
    [SerializeField] private Sprite PremiumTag, OfficialTag, FreeTag, ClubFameTag;
    [SerializeField] private UnityEngine.UI.Button BuyButton;
    [SerializeField] private UnityEngine.UI.Image TagImage;
    [SerializeField] private TextMeshProUGUI ItemNameText, PriceText, OwnedText, AmountText;

    [SerializeField] private SetJerseyTemplate Jersey;
    [SerializeField] private SetEmblemTemplate Emblem;

    [SerializeField] private string JerseyName, PremiumJerseyName, EmblemName, PremiumEmblemName;

    [SerializeField] private GameObject LockFame, LockFameEvent;
    [SerializeField] private TextMeshProUGUI LockFameTitleText, LockFameText, LockFameEventTitleText, LockFameEventText, LockFameEventDateText;

    [Header("Check Data")]
    [SerializeField] private ClubEmblemData emblemdata;
    [Header("Check Data")]
    [SerializeField] private ClubJerseyData jerseydata;

    /// <summary>
    /// The owned-count updates read this ID; it is set near the start of each Set...ItemNodeData
    /// call, so the counts follow the latest item.
    /// </summary>
    [SerializeField] private string itemId;


    [SerializeField] protected ShopItemClass itemClass = ShopItemClass.NONE;

    private void updateTag()
    {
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
                TagImage.sprite = OfficialTag;
                break;

            case ShopItemClass.PREMIUM:
                TagImage.gameObject.SetActive(true);
                TagImage.sprite = PremiumTag;
                break;

            case ShopItemClass.FREE:
                TagImage.gameObject.SetActive(true);
                TagImage.sprite = FreeTag;
                break;

            case ShopItemClass.CLUBFAME:
                TagImage.gameObject.SetActive(true);
                TagImage.sprite = ClubFameTag;
                break;
        }
    }

    public void SetJerseyItemNodeData(ClubJerseyData data)
    {
        Jersey.gameObject.SetActive(true);
        Emblem.gameObject.SetActive(false);

        itemId = data.ID;

        Jersey.SetShirtPattern(data);
        ItemNameText.text = data.Name;
        PriceText.text = data.TokenPrice.ToString();
        UpdateJerseyOwnedValue();

        // Clearing the listeners stops a reused node from opening popups for items it showed
        // before.
        BuyButton.onClick.RemoveAllListeners();
        BuyButton.onClick.AddListener(() => {

            var popup = UIManager.inst.SpawnPopup("BuyJerseyPopup") as BuyJerseyPopup;
            popup.SetJerseyBuyPopupData(data, UpdateJerseyOwnedValue);
        });

        itemClass = JerseyManager.GetTagByData(data);
        updateTag();

        // The lock text is written only when a fame requirement exists and the club's fame is
        // below it; for example, fame 400 with 1000 required writes "400/1000".
        if (data.FameToUnlock > 0 && UserManager.Instance.ClubData.ClubFame < data.FameToUnlock)
        {
            SetLockClubFame(UserManager.Instance.ClubData.ClubFame, data.FameToUnlock);
            // showUIClubFame shows LockFame only when its first argument is true, which here means
            // IsLocked is false; the event panel is hidden on this path.
            showUIClubFame(!data.IsLocked, false);
        }

        // This runs after the tag is set, so a CLUBFAME tag deactivates the node, and any other
        // tag re-activates a node that an earlier item had hidden.
        if(itemClass == ShopItemClass.CLUBFAME)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }

        jerseydata = data;
    }

    public void SetEmblemItemNodeData(ClubEmblemData data)
    {
        Jersey.gameObject.SetActive(false);
        Emblem.gameObject.SetActive(true);

        itemId = data.ID;

        Emblem.SetEmblemPattern(data);
        ItemNameText.text = data.Name;
        PriceText.text = data.TokenPrice.ToString();
        UpdateEmblemOwnedValue();

        BuyButton.onClick.RemoveAllListeners();
        BuyButton.onClick.AddListener(() =>
        {
            var popup = UIManager.inst.SpawnPopup("BuyEmblemPopup") as BuyEmblemPopup;
            popup.SetEmblemBuyPopupData(data, UpdateEmblemOwnedValue);
        });

        itemClass = EmblemManager.GetTagByData(data);
        updateTag();

        // Unlike the jersey path, this checks only that a requirement exists, not the club's
        // current fame.
        if (data.FameToUnlock > 0)
        {
            SetLockClubFame(UserManager.Instance.ClubData.ClubFame, data.FameToUnlock);
            showUIClubFame(!data.IsLocked, false);
        }

        if (itemClass == ShopItemClass.CLUBFAME)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }

        emblemdata = data;
    }

    /// <summary>
    /// With isLock false, both panels are hidden; otherwise exactly one is shown, and it is the
    /// event panel when isEvent is true.
    /// </summary>
    private void showUIClubFame(bool isLock, bool isEvent)
    {
        if(!isLock)
        {
            LockFame.SetActive(false);
            LockFameEvent.SetActive(false);
        }
        else
        {
            LockFame.SetActive(!isEvent);
            LockFameEvent.SetActive(isEvent);
        }
    }

    public void SetLockClubFameEvent(DateTime endTime, long fame, long fameUnlock)
    {
        LockFameEventTitleText.text = "Total Club Fame to unlock";
        LockFameEventText.text = string.Format("{0}/{1}", fame, fameUnlock);
        // The date is written as the day number, the full month name from the current culture, and
        // the year.
        LockFameEventDateText.text = string.Format("during the event until {0} {1} {2}", endTime.Day, endTime.ToString("MMMM"), endTime.Year);
    }

    public void SetLockClubFame(long fame, long fameUnlock)
    {
        LockFameTitleText.text = "Total Club Fame to unlock";
        LockFameText.text = string.Format("{0}/{1}", fame, fameUnlock);
    }

    public void UpdateJerseyOwnedValue()
    {
        // A count above zero also shows the owned label; a count of zero shows the number 0 with
        // the label hidden.
        int ownedAmount = UserManager.Instance.ClubData.GetJerseyOwnedById(itemId);
        AmountText.text = ownedAmount.ToString();
        OwnedText.gameObject.SetActive(ownedAmount > 0);
    }

    public void UpdateEmblemOwnedValue()
    {
        int ownedAmount = UserManager.Instance.ClubData.GetEmblemOwnedById(itemId);
        AmountText.text = ownedAmount.ToString();
        OwnedText.gameObject.SetActive(ownedAmount > 0);
    }
}
