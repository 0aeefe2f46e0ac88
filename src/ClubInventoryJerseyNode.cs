/*
 * Inventory node for a jersey the club owns. It draws the jersey, picks a tag, marks whether the
 * jersey is in use, and opens a selection popup when pressed. SetFree and SetUsed store flags that
 * SetJerseyItemNodeData and the button read, so SetFree must be called before
 * SetJerseyItemNodeData for the written price to match. The last data given is kept in a
 * serialized field.
 */
using Firebase.Analytics;
using Newtonsoft.Json.Linq;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

public class ClubInventoryJerseyNode : MonoBehaviour
{
    [SerializeField] private Sprite premiumTag, officialTag, freeTag, clubFameTag;
    [SerializeField] private UnityEngine.UI.Image tagImage;
    [SerializeField] private UnityEngine.UI.Button nodeButton;
    [SerializeField] private TMPro.TextMeshProUGUI itemNameText;

    [SerializeField] private SetJerseyTemplate jersey;
    [SerializeField] private RectTransform inUse, outline;

    [SerializeField] private string jerseyName, premiumJerseyName;

    [Header("Check Data")]
    [SerializeField] private ClubJerseyData data;

    [SerializeField] protected ShopItemClass itemClass = ShopItemClass.NONE;

    private bool isFree;
    private bool isUsed;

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

    public void SetJerseyItemNodeData(ClubJerseyData data, ClubInventoryContent inventory)
    {
        // This writes into the caller's data object: 0 when the node is marked free and 1
        // otherwise, using whatever isFree holds at this moment.
        data.TokenPrice = isFree ? 0 : 1;
        jersey.SetShirtPattern(data);
        // An empty or null name is replaced with "Jersey" in the shared data object, so both the
        // label and the popup get a non-empty name.
        if (data.Name == string.Empty || data.Name == null)
        {
            Debug.LogWarning("Jersey.Name = null");
            data.Name = "Jersey";
        }

        itemNameText.text = data.Name;
        itemClass = JerseyManager.GetTagByData(data);

        // A jersey whose ID appears in the club's free list is tagged FREE, whatever class
        // JerseyManager gave it; duplicate IDs in the list change nothing.
        foreach (var item in UserManager.Instance.ClubData.FreeJersey)
        {
            if (data.ID == item)
            {
                itemClass = ShopItemClass.FREE;
            }
        }

        updateTag();

        nodeButton.onClick.RemoveAllListeners();
        nodeButton.onClick.AddListener(() =>
        {
            var popup = UIManager.inst.SpawnPopup("SelectJerseyPopup") as SelectJerseyPopup;
            // CLUBFAME jerseys are passed to the popup as free too. The flags are read at press
            // time, so later SetFree or SetUsed calls change what the popup receives.
            popup.SetFree(isFree || itemClass == ShopItemClass.CLUBFAME);
            popup.SetUsed(isUsed);
            popup.SetJerseySelectPopupData(data, itemClass, inventory);
        });
        this.data = data;
    }

    public void SetFree(bool free)
    {
        isFree = free;
    }

    /// <summary>
    /// The in-use marker and the outline are shown or hidden together with the flag.
    /// </summary>
    public void SetUsed(bool use)
    {
        isUsed = use;
        inUse.gameObject.SetActive(use);
        outline.gameObject.SetActive(use);
    }

}
