/*
 * Club shop screen with three tabs: jerseys, emblems, and a shop of packs. OnEnable opens on the
 * shop tab and calls SetToggle. SetToggle recolors the tab labels, refills the jersey and emblem
 * lists from JerseyManager and EmblemManager, shows only the selected tab's content, points the
 * scroll view at it, and refreshes the free-customisation tags. Node lists grow as needed and are
 * reused on later refills. Start wires the customise buttons to editor popups and the pack buttons
 * to popups opened on a chosen tab.
 */
using Firebase.Analytics;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

public class ClubShopRegularItemContent : MonoBehaviour
{
    [SerializeField] private UnityEngine.UI.Toggle jerseyToggle, emblemToggle, shopToggle;
    [SerializeField] private UnityEngine.UI.Button jerseyCustomiseButton, emblemCustomiseButton;
    [SerializeField] private Color enableTextColor;
    [SerializeField] private Color disableTextColor;

    [SerializeField] private RectTransform JerseyContent;
    [SerializeField] private RectTransform EmblemContent;
    [SerializeField] private RectTransform ShopContent;

    [SerializeField] private ClubShopItemNode ItemNode;

    [SerializeField] private RectTransform PurchaseCompleteNotification, freeJerseyTag, freeEmblemTag;

    [SerializeField] private ScrollRect Table;

    //shopContent
    [SerializeField] private Button tokenButton, cashButton, healthButton, moraleButton, restButton;

    /// <summary>
    /// These are the nodes already created under JerseyContent, matched by index to the jersey data
    /// on each refill.
    /// </summary>
    private List<ClubShopItemNode> itemJerseyNodes = new List<ClubShopItemNode>();
    private List<ClubShopItemNode> itemEmblemNodes = new List<ClubShopItemNode>();

    private void Start()
    {
        // updateFreeTag is handed to the editor as its completed callback, so the free tags are
        // recomputed from club data at that point.
        jerseyCustomiseButton.onClick.AddListener(() =>
        {
            var editorPopup = UIManager.inst.SpawnPopup("JerseyEditorPopup") as JerseyEditorPopup;
            editorPopup.SetCompletedCallback(updateFreeTag);
        });

        emblemCustomiseButton.onClick.AddListener(() =>
        {
            var editorPopup = UIManager.inst.SpawnPopup("EmblemEditorPopup") as EmblemEditorPopup;
            editorPopup.SetCompletedCallback(updateFreeTag);
        });

        SetupShopContent();
    }

    /// <summary>
    /// Each pack button opens the same ItemPackPopup and differs only in the tab it starts on; the
    /// token button opens a separate popup.
    /// </summary>
    private void SetupShopContent()
    {
        tokenButton.onClick.AddListener(() => { UIManager.inst.SpawnPopup("TokenPackPopup"); });

        healthButton.onClick.AddListener(() =>
        {
            ItemPackPopup itemPackPopup = UIManager.inst.SpawnPopup("ItemPackPopup") as ItemPackPopup;
            itemPackPopup.SetStartTab(ItemPackPopup.ItemPackType.HealthPack);
        });

        moraleButton.onClick.AddListener(() =>
        {
            ItemPackPopup itemPackPopup = UIManager.inst.SpawnPopup("ItemPackPopup") as ItemPackPopup;
            itemPackPopup.SetStartTab(ItemPackPopup.ItemPackType.Morale);
        });

        cashButton.onClick.AddListener(() =>
        {
            ItemPackPopup itemPackPopup = UIManager.inst.SpawnPopup("ItemPackPopup") as ItemPackPopup;
            itemPackPopup.SetStartTab(ItemPackPopup.ItemPackType.Cash);
        });

        restButton.onClick.AddListener(() =>
        {
            ItemPackPopup itemPackPopup = UIManager.inst.SpawnPopup("ItemPackPopup") as ItemPackPopup;
            itemPackPopup.SetStartTab(ItemPackPopup.ItemPackType.RestPack);
        });
    }

    public void SetToggle()
    {
        jerseyToggle.GetComponentInChildren<TextMeshProUGUI>().color = jerseyToggle.isOn ? enableTextColor : disableTextColor;
        emblemToggle.GetComponentInChildren<TextMeshProUGUI>().color = emblemToggle.isOn ? enableTextColor : disableTextColor;
        shopToggle.GetComponentInChildren<TextMeshProUGUI>().color = shopToggle.isOn ? enableTextColor : disableTextColor;

        // Both lists are refilled on every call, even when the shop tab is the one selected.
        PopulateJerseyList();
        PopulateEmblemList();

        JerseyContent.gameObject.SetActive(jerseyToggle.isOn);
        EmblemContent.gameObject.SetActive(emblemToggle.isOn);
        ShopContent.gameObject.SetActive(shopToggle.isOn);

        // The scroll view follows the first toggle found on, checking jersey before emblem; when
        // neither is on, the shop content is used.
        if (jerseyToggle.isOn)
        {
            Table.content = JerseyContent;
        }
        else if (emblemToggle.isOn)
        {
            Table.content = EmblemContent;
        } else
        {
            Table.content = ShopContent;
        }
        updateFreeTag();
    }

    private void updateFreeTag()
    {
        // Each free tag is shown while the matching custom item has not yet been claimed.
        freeJerseyTag.gameObject.SetActive(!UserManager.Instance.ClubData.ClaimedCustomJersey);
        freeEmblemTag.gameObject.SetActive(!UserManager.Instance.ClubData.ClaimedCustomEmblem);
    }

    private void OnEnable()
    {
        // Forcing the shop tab on every enable means the screen always reopens on the shop.
        jerseyToggle.isOn = false;
        emblemToggle.isOn = false;
        shopToggle.isOn = true;

        SetToggle();
    }

    public void PopulateJerseyList()
    {
        List<ClubJerseyData> shopJerseyData = GetShopJerseyData();

        // Worked case: with 3 existing nodes and 5 jerseys, the first 3 are refilled and 2 new
        // nodes are created and appended, giving 5.
        int i = 0;
        int itemJerseyNodesMax = itemJerseyNodes.Count;
        foreach (ClubJerseyData shopData in shopJerseyData)
        {
            if (i < itemJerseyNodesMax)
            {
                itemJerseyNodes[i].SetJerseyItemNodeData(shopData);
            }
            else
            {
                ClubShopItemNode n = AddJerseyNewItem(shopData);
                itemJerseyNodes.Add(n);
            }
            i++;
        }
    }

    public void PopulateEmblemList()
    {
        List<ClubEmblemData> shopEmblemData = GetShopEmblemData();

        int i = 0;
        int itemEmblemNodesMax = itemEmblemNodes.Count;
        foreach (ClubEmblemData shopData in shopEmblemData)
        {
            if (i < itemEmblemNodesMax)
            {
                itemEmblemNodes[i].SetEmblemItemNodeData(shopData);
            }
            else
            {
                ClubShopItemNode n = AddEmblemNewItem(shopData);
                itemEmblemNodes.Add(n);
            }
            i++;
        }
    }


    private ClubShopItemNode AddJerseyNewItem(ClubJerseyData clubJerseyData)
    {
        // The node is parented with worldPositionStays false, then its position and scale are
        // reset so it lays out under the content like the prefab.
        ClubShopItemNode n = Instantiate(ItemNode);
        n.transform.SetParent(JerseyContent, false);
        n.transform.localPosition = Vector3.zero;
        n.transform.localScale = Vector3.one;
        n.SetJerseyItemNodeData(clubJerseyData);
        return n;
    }

    private ClubShopItemNode AddEmblemNewItem(ClubEmblemData clubEmblemData)
    {
        ClubShopItemNode n = Instantiate(ItemNode);
        n.transform.SetParent(EmblemContent, false);
        n.transform.localPosition = Vector3.zero;
        n.transform.localScale = Vector3.one;
        n.SetEmblemItemNodeData(clubEmblemData);
        return n;
    }

    public List<ClubJerseyData> GetShopJerseyData()
    {
        return JerseyManager.inst.AllUniqueJerseys;
    }

    public List<ClubEmblemData> GetShopEmblemData()
    {
        return EmblemManager.inst.AllUniqueEmblems;
    }
}

/// <summary>
/// Serializable shop record holding an item, its display name, its tag class, and its price as
/// text.
/// </summary>
[System.Serializable]
public class JerseyClubShopData
{
    public ClubJerseyData Jersey;
    public string ItemName;
    public ShopItemClass Tag;
    public string Price;
}

/// <summary>
/// Serializable shop record with the same layout as the jersey record; its Emblem field is typed as
/// ClubJerseyData.
/// </summary>
[System.Serializable]
public class EmblemClubShopData
{
    public ClubJerseyData Emblem;
    public string ItemName;
    public ShopItemClass Tag;
    public string Price;
}
