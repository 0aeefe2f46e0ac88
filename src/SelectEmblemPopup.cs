/*
 * Shows one inventory emblem with its shop tag and lets the player equip, sell or remove it. A
 * caller fills it through one of the SetEmblemSelectPopupData overloads, which store the emblem
 * and the inventory view it belongs to. SetFree and SetUsed then choose which buttons appear. The
 * three button handlers wired in Start all act on the stored emblemData. Once the server helper
 * reports back, each shows a backdrop message, repopulates the stored inventory list and closes
 * the popup. A data setter must therefore run before any button is pressed, or the handlers read
 * null fields.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class SelectEmblemPopup : BasePopup
{
    /// <summary>
    /// Tag sprites picked by updateTag according to itemClass; NONE and REGULAR show no tag at all.
    /// </summary>
    [SerializeField]
    private Sprite officialTag;
    [SerializeField]
    private Sprite premiumTag;
    [SerializeField]
    private Sprite freeTag;
    [SerializeField]
    private Sprite clubFameTag;

    [SerializeField]
    private Button useButton;
    [SerializeField]
    private Button sellButton;
    [SerializeField]
    private Button removeButton;

    [SerializeField]
    private Image tagImage;
    [SerializeField]
    private Image useButtonBackground;

    [SerializeField]
    private Color deactiveColor;

    [SerializeField]
    private TextMeshProUGUI emblemNameText;

    [SerializeField]
    private TextMeshProUGUI additionalTitleText;

    [SerializeField]
    private SetEmblemTemplate emblem;

    [SerializeField]
    private string emblemName;
    [SerializeField]
    private string premiumEmblemName;

    /// <summary>
    /// Set by both data setters and read by every button handler; it stays null until one setter
    /// has run.
    /// </summary>
    private ClubEmblemData emblemData;
    /// <summary>
    /// Inventory view whose PopulateEmblemList is called after each successful use, sale or removal
    /// so the list reflects the change.
    /// </summary>
    private ClubInventoryContent inventoryContent;

    /// <summary>
    /// Serialized, so an inspector value applies until a data setter overwrites it.
    /// </summary>
    [SerializeField]
    protected ShopItemClass itemClass = ShopItemClass.NONE;

    public SelectEmblemPopup()
    {
    }

    void Start()
    {
        // Start runs once per component, so these listeners are added a single time however often
        // the popup is shown again.
        useButton.onClick.AddListener(useEmblem);
        sellButton.onClick.AddListener(sellEmblem);
        removeButton.onClick.AddListener(removeEmblem);
    }

    void updateTag()
    {
        // NONE and REGULAR hide the tag image; the other four classes show it with their own
        // sprite. Any other value falls to default and leaves the image's visibility and sprite as
        // the previous item left them.
        switch (itemClass)
        {
            case ShopItemClass.NONE:
                tagImage.gameObject.SetActive(false);
                break;
            case ShopItemClass.REGULAR:
                tagImage.gameObject.SetActive(false);
                break;
            case ShopItemClass.OFFICIAL:
                tagImage.gameObject.SetActive(true);
                tagImage.sprite = officialTag;
                break;
            case ShopItemClass.PREMIUM:
                tagImage.gameObject.SetActive(true);
                tagImage.sprite = premiumTag;
                break;
            case ShopItemClass.FREE:
                tagImage.gameObject.SetActive(true);
                tagImage.sprite = freeTag;
                break;
            case ShopItemClass.CLUBFAME:
                tagImage.gameObject.SetActive(true);
                tagImage.sprite = clubFameTag;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Derives the tag from the data through EmblemManager; the overload below takes the tag from
    /// the caller instead.
    /// </summary>
    public void SetEmblemSelectPopupData(ClubEmblemData data, ClubInventoryContent inventory)
    {
        emblemData = data;
        inventoryContent = inventory;
        this.emblemNameText.text = data.Name;

        itemClass = EmblemManager.GetTagByData(emblemData);

        updateTag();
        emblem.SetEmblemPattern(emblemData);
    }

    public void SetEmblemSelectPopupData(ClubEmblemData data, ShopItemClass tag, ClubInventoryContent inventory)
    {
        emblemData = data;
        inventoryContent = inventory;
        this.emblemNameText.text = data.Name;

        itemClass = tag;

        updateTag();
        emblem.SetEmblemPattern(emblemData);
    }

    /// <summary>
    /// Free items offer Remove and paid ones offer Sell; this method never shows both buttons at
    /// once.
    /// </summary>
    public void SetFree(bool free)
    {
        removeButton.gameObject.SetActive(free);
        sellButton.gameObject.SetActive(!free);
    }

    /// <summary>
    /// Calling SetFree after SetUsed(true) re-shows one of the sell or remove buttons that
    /// DeactiveUseButton hid, so these two calls must come in this order.
    /// </summary>
    public void SetUsed(bool use)
    {
        if (use)
            DeactiveUseButton();
        else
            ActiveUseButton();
    }

    void useEmblem()
    {
        // On failure nothing happens: no message is shown and the popup stays open.
        ClubEmblemHelper.UpdateCurrentEmblem(emblemData.ID, (bool success) =>
        {
            if (success)
            {
                TopMenu.Instance.Menu.SetBackDropPopupText("This emblem has been selected");
                TopMenu.Instance.Menu.PlayShowBackDropPopup();

                inventoryContent.PopulateEmblemList();
                Deactivate();

                // The local active emblem is set only after the server confirms. The club badge is
                // redrawn only when the club screen object exists and is active.
                Singleton<UserManager>.Instance.ClubData.ActiveEmblemID = emblemData.ID;
                Club club = Club.Instance;
                if (club != null && club.gameObject.activeSelf && club.TeamEmblemBadge != null)
                {
                    club.TeamEmblemBadge.RefreshEmblemVisual();
                }
            }
        });
    }

    void sellEmblem()
    {
        // Two-step flow: SellPopup shows the price and runs this callback only when its confirm
        // button is pressed.
        SellPopup popup = (SellPopup)UIManager.inst.SpawnPopup("SellPopup");
        popup.SetSellData(emblemData.TokenPrice, () =>
        {
            TopMenu.Instance.StartUpdatingItemsAmount();
            ClubEmblemHelper.RemoveEmblem(emblemData.ID, () =>
            {
                TopMenu.Instance.Menu.SetBackDropPopupText("This emblem has been sold");
                TopMenu.Instance.Menu.PlayShowBackDropPopup();

                inventoryContent.PopulateEmblemList();
                Deactivate();

                // The last numeric argument is the price with a floor of 3. For example, a price
                // of 1 passes 3 and a price of 10 passes 10.
                UIManager.inst.SetFlyObject(UIManager.IconType.Token, this.GetComponent<RectTransform>(),
                emblemData.TokenPrice, emblemData.TokenPrice >= 3 ? emblemData.TokenPrice : 3, false);
            });
        });
    }

    void removeEmblem()
    {
        // Same confirm-then-delete flow as selling, but with no token animation and no item amount
        // refresh.
        RemovePopup popup = (RemovePopup)UIManager.inst.SpawnPopup("RemovePopup");
        popup.SetRemoveData(() =>
        {
            ClubEmblemHelper.RemoveEmblem(emblemData.ID, () =>
            {
                TopMenu.Instance.Menu.SetBackDropPopupText("This emblem has been removed");
                TopMenu.Instance.Menu.PlayShowBackDropPopup();

                inventoryContent.PopulateEmblemList();
                Deactivate();
            });
        });
    }

    public void ActiveUseButton()
    {
        useButton.interactable = true;
        useButtonBackground.color = Color.white;
        additionalTitleText.text = "Additional actions:";
    }

    /// <summary>
    /// Hiding sell and remove as well means an equipped emblem cannot be disposed of from this
    /// popup.
    /// </summary>
    public void DeactiveUseButton()
    {
        useButton.interactable = false;
        useButtonBackground.color = deactiveColor;
        sellButton.gameObject.SetActive(false);
        removeButton.gameObject.SetActive(false);
        additionalTitleText.text = "Additional actions are not available for currently used item.";
    }
}
