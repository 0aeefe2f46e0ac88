/*
 * Shows the club inventory as three tabs: gifts, jerseys and emblems, each with its own content
 * rect, and points the shared scroll view at the active tab. Enabling the object runs
 * UpdateToggleContent. That method picks the gift tab when any gift exists and the jersey tab
 * otherwise, then refills all three lists from the user's club data. Each list expands owned items
 * into one node per copy, reusing node pools that only grow. Gift and emblem nodes call
 * UpdateToggleContent back to refresh after a claim or selection.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ClubInventoryContent : MonoBehaviour
{
    [SerializeField]
    private Toggle giftToggle;
    
    [SerializeField]
    private Toggle jerseyToggle;

    [SerializeField]
    private Toggle emblemToggle;

    /// <summary>
    /// Label colours for the selected and unselected tab toggles, applied in SetToggle.
    /// </summary>
    [SerializeField]
    private Color enableTextColor;

    [SerializeField]
    private Color disableTextColor;

    [SerializeField]
    private RectTransform jerseyContent;

    [SerializeField]
    private RectTransform emblemContent;

    [SerializeField]
    private RectTransform giftContent;

    [SerializeField]
    private ClubInventoryJerseyNode jerseyItemNode;

    [SerializeField]
    private ClubInventoryEmblemNode emblemItemNode;

    [SerializeField]
    private ClubInventoryJerseyGiftNode jerseyGiftItemNode;

    [SerializeField]
    private ClubInventoryEmblemGiftNode emblemGiftItemNode;

    [SerializeField] 
    private ScrollViewNested table;

    [SerializeField]
    private Button gotoJerseyShop_button;

    [SerializeField]
    private Button gotoEmblemShop_button;

    [SerializeField] 
    private TextMeshProUGUI gotoJerseyShop_text;

    [SerializeField] 
    private TextMeshProUGUI gotoEmblemShop_text;

    /// <summary>
    /// Node pools for each list; nodes are never destroyed, only hidden and reused by index on the
    /// next population.
    /// </summary>
    private System.Collections.Generic.List<ClubInventoryJerseyNode> itemJerseyNodes =
        new System.Collections.Generic.List<ClubInventoryJerseyNode>();

    private System.Collections.Generic.List<ClubInventoryEmblemNode> itemEmblemNodes =
        new System.Collections.Generic.List<ClubInventoryEmblemNode>();

    private System.Collections.Generic.List<ClubInventoryGiftNode> itemGiftNodes =
        new System.Collections.Generic.List<ClubInventoryGiftNode>();

    private System.Collections.Generic.List<ClubInventoryJerseyGiftNode> itemJerseyGiftNodes =
        new System.Collections.Generic.List<ClubInventoryJerseyGiftNode>();

    private System.Collections.Generic.List<ClubInventoryEmblemGiftNode> itemEmblemGiftNodes =
        new System.Collections.Generic.List<ClubInventoryEmblemGiftNode>();

    /// <summary>
    /// Reads the toggles' current isOn values, so callers set the toggles first and then call this
    /// to sync labels, content visibility and the scroll target.
    /// </summary>
    public void SetToggle()
    {
        // The gift label is searched with inactive objects included, since the gift toggle is
        // hidden when there are no gifts.
        giftToggle.GetComponentInChildren<TextMeshProUGUI>(true).color = giftToggle.isOn ? enableTextColor : disableTextColor;
        jerseyToggle.GetComponentInChildren<TextMeshProUGUI>().color = jerseyToggle.isOn ? enableTextColor : disableTextColor;
        emblemToggle.GetComponentInChildren<TextMeshProUGUI>().color = emblemToggle.isOn ? enableTextColor : disableTextColor;
        
        giftContent.gameObject.SetActive(giftToggle.isOn);
        jerseyContent.gameObject.SetActive(jerseyToggle.isOn);
        emblemContent.gameObject.SetActive(emblemToggle.isOn);

        // If more than one toggle is on, gift wins over jersey and jersey over emblem as the
        // scrolled content.
        if (giftToggle.isOn)
        {
            table.content = giftContent;
        }
        else if (jerseyToggle.isOn)
        {
            table.content = jerseyContent;
        }
        else
        {
            table.content = emblemContent;
        }
    }

    private void Start()
    {
        gotoJerseyShop_button.onClick.AddListener(GotoJerseyShop);
        gotoEmblemShop_button.onClick.AddListener(GotoEmblemShop);
        
        gotoJerseyShop_text.text = Singleton<LocalizationManager>.Instance.GetText("goto_clubshop");
        gotoEmblemShop_text.text = Singleton<LocalizationManager>.Instance.GetText("goto_clubshop");
    }

    public void GotoJerseyShop()
    {
        TopMenu.Instance.Menu.OpenClubShop(ClubShop.ITEMTYPE.JERSEY);
    }

    public void GotoEmblemShop()
    {
        TopMenu.Instance.Menu.OpenClubShop(ClubShop.ITEMTYPE.EMBLEM);
    }

    private void OnEnable()
    {
        UpdateToggleContent();
    }

    public void UpdateToggleContent()
    {
        var giftJerseyDataDict = Singleton<UserManager>.Instance.ClubData.GiftItem.JerseyGift;
        var giftEmblemDataDict = Singleton<UserManager>.Instance.ClubData.GiftItem.EmblemGift;

        // Gifts count when either the jersey gift or the emblem gift dictionary is non-empty.
        bool haveGift = giftJerseyDataDict.Count > 0 || giftEmblemDataDict.Count > 0;
        //disable if no gift item
        if (!haveGift)
        {
            // With no gifts the jersey tab is selected, since the gift toggle is hidden by
            // SetEnableGift in PopulateGiftList.
            jerseyToggle.isOn = true;
            emblemToggle.isOn = false;
            giftToggle.isOn = false;
            SetToggle();
        }
        else
        {
            jerseyToggle.isOn = false;
            emblemToggle.isOn = false;
            giftToggle.isOn = true;
            SetToggle();
        }
 
        // All three lists are rebuilt on every call, not only the visible tab, so switching tabs
        // later needs no refill.
        PopulateGiftList();
        PopulateJerseyList();
        PopulateEmblemList();

        // Moves the shop buttons after any nodes added during population, so they stay last among
        // their siblings.
        gotoJerseyShop_button.transform.SetAsLastSibling();
        gotoEmblemShop_button.transform.SetAsLastSibling();
    }

    /// <summary>
    /// Jersey and emblem gift nodes share giftContent; each gift entry is expanded into Owned nodes
    /// bound to the same gift key.
    /// </summary>
    public void PopulateGiftList()
    {
        // Every gift node starts hidden; only nodes written below are shown again, so leftovers
        // from a larger earlier list stay hidden.
        itemJerseyGiftNodes.ForEach(ClubGift => ClubGift.gameObject.SetActive(false));
        itemEmblemGiftNodes.ForEach(ClubGift => ClubGift.gameObject.SetActive(false));

        var jerseyDataList = Singleton<UserManager>.Instance.ClubData.GiftItem.JerseyGift;
        var emblemDataList = Singleton<UserManager>.Instance.ClubData.GiftItem.EmblemGift;

        bool haveGift = jerseyDataList.Count > 0 || emblemDataList.Count > 0;
        // Hides the gift tab when there is nothing to claim.
        SetEnableGift(haveGift);

        if (haveGift)
        {
            // Read once before filling; after the pool runs short, each write appends exactly one
            // node, keeping the index valid.
            int jerseyNodeCount = itemJerseyGiftNodes.Count;
            int emblemNodeCount = itemEmblemGiftNodes.Count;

            var jerseyItemCount = 0;
            foreach (var data in jerseyDataList)
            {
                // A new ClubJerseyData is built from each stored value before its Owned count is
                // read.
                var tJerseyData = new ClubJerseyData(data.Value);

                for (int i = 0; i < tJerseyData.Owned; i++)
                {
                    if (jerseyItemCount >= jerseyNodeCount)
                    {
                        AddJerseyGiftNewItem();
                    }

                    itemJerseyGiftNodes[jerseyItemCount]
                        .SetJerseyItemNodeData(data.Key, tJerseyData , this);

                    itemJerseyGiftNodes[jerseyItemCount].gameObject.SetActive(true);
                    jerseyItemCount++;
                }
            }

            // Emblem gifts use their own counter and pool, starting from index 0 independently of
            // jersey gifts.
            var itemCount = 0;
            foreach (var data in emblemDataList)
            {
                var tEmblemData = new ClubEmblemData(data.Value);

                for (int i = 0; i < tEmblemData.Owned; i++)
                {
                    if (itemCount >= emblemNodeCount)
                    {
                        AddEmblemGiftNewItem();
                    }

                    itemEmblemGiftNodes[itemCount]
                        .SetEmblemItemNodeData(data.Key, tEmblemData, this);

                    itemEmblemGiftNodes[itemCount].gameObject.SetActive(true);
                    itemCount++;
                }
            }


            jerseyNodeCount = itemJerseyGiftNodes.Count;
            if (jerseyItemCount < jerseyNodeCount)
            {
                for (var i = jerseyItemCount; i < jerseyNodeCount; i++)
                {
                    itemJerseyGiftNodes[jerseyItemCount].gameObject.SetActive(false);
                }
            }

            emblemNodeCount = itemEmblemGiftNodes.Count;
            if (itemCount < emblemNodeCount)
            {
                for (var i = itemCount; i < emblemNodeCount; i++)
                {
                    itemEmblemGiftNodes[itemCount].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Each owned copy of a jersey gets its own node, so Owned = 3 produces three nodes for one
    /// jersey.
    /// </summary>
    public void PopulateJerseyList()
    {
        // All nodes are hidden first; the loop re-shows only the ones it writes.
        itemJerseyNodes.ForEach(item => item.gameObject.SetActive(false));

        var jerseyDataList = Singleton<UserManager>.Instance.ClubData.Jerseys;
        var itemCount = 0;
        int countItem = itemJerseyNodes.Count;
        System.Collections.Generic.List<string> freeJerseyList = Singleton<UserManager>.Instance.ClubData.FreeJersey;
        string useJerseyID = Singleton<UserManager>.Instance.ClubData.ActiveJersey;
        // Ensures only one node is marked as used even when the active jersey is owned more than
        // once.
        bool usedYet = false;

        print("jerseyDataList.Values " + jerseyDataList.Values);
        foreach (var data in jerseyDataList.Values)
        {
            var tJerseyData = new ClubJerseyData(data);
            print("ClubJerseyData " + tJerseyData.FameToUnlock);
            for (int i = 0; i < tJerseyData.Owned; i++)
            {
                if (itemCount >= countItem)
                {
                    AddJerseyNewItem();
                }

                // Free state is set before the item data, matching the emblem list, where the node
                // reads the free flag while binding data.
                itemJerseyNodes[itemCount].SetFree(freeJerseyList.Contains(tJerseyData.ID));
                // Example: active ID J1 owned twice gives SetUsed(true) on the first J1 node and
                // SetUsed(false) on the second.
                itemJerseyNodes[itemCount].SetUsed( ( useJerseyID == tJerseyData.ID && !usedYet ) );

                if (!usedYet && useJerseyID == tJerseyData.ID)
                {
                    usedYet = true;
                }

                itemJerseyNodes[itemCount]
                    .SetJerseyItemNodeData(tJerseyData, this);

                itemJerseyNodes[itemCount].gameObject.SetActive(true);
                itemCount++;
            }
        }

        countItem = itemJerseyNodes.Count;
        if (itemCount < countItem)
        {
            for (var i = itemCount; i < countItem; i++)
            {
                itemJerseyNodes[itemCount].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Same scheme as PopulateJerseyList, using the emblem pool, the free emblem list and the
    /// active emblem ID.
    /// </summary>
    public void PopulateEmblemList()
    {
        itemEmblemNodes.ForEach(item => item.gameObject.SetActive(false));

        var emblemDataList = Singleton<UserManager>.Instance.ClubData.Emblems;
        var itemCount = 0;
        int countItem = itemEmblemNodes.Count;
        
        System.Collections.Generic.List<string> freeEmblemList = Singleton<UserManager>.Instance.ClubData.FreeEmblem;
        string useEmblemID = Singleton<UserManager>.Instance.ClubData.ActiveEmblemID;
        bool usedYet = false;

        foreach (var data in emblemDataList.Values)
        {
            var tEmblemData = new ClubEmblemData(data);

            for (int i = 0; i < tEmblemData.Owned; i++)
            {
                if (itemCount >= countItem)
                {
                    AddEmblemNewItem();
                }

                // Must come before SetEmblemItemNodeData, which sets the emblem's TokenPrice from
                // the free flag and reads it in its click handler.
                itemEmblemNodes[itemCount].SetFree(freeEmblemList.Contains(tEmblemData.ID));
                // Only the first copy of the active emblem is marked in use; usedYet stops later
                // copies.
                itemEmblemNodes[itemCount].SetUsed((useEmblemID == tEmblemData.ID && !usedYet));

                if (!usedYet && useEmblemID == tEmblemData.ID)
                {
                    usedYet = true;
                }

                itemEmblemNodes[itemCount]
                    .SetEmblemItemNodeData(tEmblemData, this);

                itemEmblemNodes[itemCount].gameObject.SetActive(true);
                itemCount++;
            }
        }

        countItem = itemEmblemNodes.Count;
        if (itemCount < countItem)
        {
            for (var i = itemCount; i < countItem; i++)
            {
                itemEmblemNodes[itemCount].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// SetParent with false keeps local values; position and scale are then reset so the layout can
    /// place the node.
    /// </summary>
    private void AddJerseyNewItem()
    {
        var newNode = Instantiate(jerseyItemNode);
        newNode.transform.SetParent(jerseyContent, false);
        newNode.transform.localPosition = Vector3.zero;
        newNode.transform.localScale = Vector3.one;
        itemJerseyNodes.Add(newNode);
    }

    private void AddEmblemNewItem()
    {
        var newNode = Instantiate(emblemItemNode);
        newNode.transform.SetParent(emblemContent, false);
        newNode.transform.localPosition = Vector3.zero;
        newNode.transform.localScale = Vector3.one;
        itemEmblemNodes.Add(newNode);
    }

    /// <summary>
    /// Jersey and emblem gift nodes both go under giftContent, mixed in the same gift tab.
    /// </summary>
    private void AddJerseyGiftNewItem()
    {
        var newNode = Instantiate(jerseyGiftItemNode);
        newNode.transform.SetParent(giftContent, false);
        newNode.transform.localPosition = Vector3.zero;
        newNode.transform.localScale = Vector3.one;
        itemJerseyGiftNodes.Add(newNode);
    }

    private void AddEmblemGiftNewItem()
    {
        var newNode = Instantiate(emblemGiftItemNode);
        newNode.transform.SetParent(giftContent, false);
        newNode.transform.localPosition = Vector3.zero;
        newNode.transform.localScale = Vector3.one;
        itemEmblemGiftNodes.Add(newNode);
    }

    public System.Collections.Generic.List<ClubEmblemData> GetOwnedEmblemData()
    {
        return null;
    }

    /// <summary>
    /// Hides the whole gift toggle rather than just switching it off.
    /// </summary>
    public void SetEnableGift(bool isHaveGift)
    {
        giftToggle.gameObject.SetActive(isHaveGift);
    }
}
