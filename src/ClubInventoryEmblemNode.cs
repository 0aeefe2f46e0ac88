/*
 * One owned emblem row in the inventory, with its pattern, name, class tag and in-use marker. The
 * inventory calls SetFree and SetUsed before SetEmblemItemNodeData, because binding reads the free
 * flag and the click handler reads both flags. Clicking opens SelectEmblemPopup with the emblem,
 * its class and the inventory for refreshing afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ClubInventoryEmblemNode : MonoBehaviour
{
    [SerializeField] private Sprite premiumTag;
    [SerializeField] private Sprite officialTag;
    [SerializeField] private Sprite freeTag;
    [SerializeField] private Sprite clubFameTag;

    [SerializeField]
    private Image tagImage;

    [SerializeField]
    private Button nodeButton;

    [SerializeField]
    private TextMeshProUGUI itemNameText;

    [SerializeField] 
    private SetEmblemTemplate emblem;

    [SerializeField] 
    private RectTransform inUse;

    [SerializeField] 
    private RectTransform outline;

    [SerializeField] 
    private string emblemName;

    [SerializeField] 
    private string premiumEmblemName;

    [HeaderAttribute("Check Data")]
    [SerializeField] private ClubEmblemData data;

    /// <summary>
    /// Set by the inventory before each bind; they stay unchanged until it sets them again.
    /// </summary>
    private bool isFree = false;
    private bool isUsed = false;
    [SerializeField]
    protected ShopItemClass itemClass = ShopItemClass.NONE;

    /// <summary>
    /// NONE and REGULAR hide the tag; each other class shows its own sprite. A class without a case
    /// leaves the tag as it was.
    /// </summary>
    private void updateTag()
    {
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
        }
    }

    public void SetEmblemItemNodeData(ClubEmblemData data, ClubInventoryContent inventory)
    {
        // Runs before SetEmblemPattern, which is passed the data with its TokenPrice already set:
        // 0 for a free emblem, 1 otherwise.
        data.TokenPrice = isFree ? 0 : 1;
        emblem.SetEmblemPattern(data);
        // An empty or null name is replaced by "Emblem" and a warning is logged, so the label
        // never shows blank.
        if (data.Name == string.Empty || data.Name == null)
        {
            Debug.LogWarning("Emblem.Name = null");
            data.Name = "Emblem";
        }
        itemNameText.text = data.Name;
        itemClass = EmblemManager.GetTagByData(data);
        
        // Membership in the user's free emblem list overrides whatever class EmblemManager gave,
        // making the tag FREE.
        foreach (string ID in Singleton<UserManager>.Instance.ClubData.FreeEmblem)
        {
            if (data.ID == ID)
            {
                itemClass = ShopItemClass.FREE;
            }
        }

        updateTag();
        
        nodeButton.onClick.RemoveAllListeners();
        // The handler reads isFree, isUsed and itemClass when clicked, so it sees the values set
        // by the latest population.
        nodeButton.onClick.AddListener(() =>
        {
            SelectEmblemPopup popup = (SelectEmblemPopup) UIManager.inst.SpawnPopup("SelectEmblemPopup");
            // CLUBFAME emblems are also treated as free in the selection popup.
            popup.SetFree(isFree || itemClass == ShopItemClass.CLUBFAME);
            popup.SetUsed(isUsed);
            popup.SetEmblemSelectPopupData(data, itemClass, inventory);
        });
        
        this.data = data;
    }

    public void SetFree(bool free)
    {
        this.isFree = free;
    }

    /// <summary>
    /// The in-use marker and outline are shown or hidden together with the flag.
    /// </summary>
    public void SetUsed(bool use)
    {
        isUsed = use;
        inUse.gameObject.SetActive(use);
        outline.gameObject.SetActive(use);
    }
}
