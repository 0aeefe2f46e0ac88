/*
 * A gift-tab row for one emblem gift, showing its pattern, name and class tag. Clicking it claims
 * the gift through NetworkController. On success it replaces the user's club data from the
 * response, shows the emblem reward popup, and has the inventory rebuild all its lists.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ClubInventoryEmblemGiftNode : ClubInventoryGiftNode
{
    [SerializeField] private SetEmblemTemplate emblem;
    [SerializeField] private string emblemName;
    [SerializeField] private string premiumEmblemName;

    public void SetEmblemItemNodeData(Guid giftID, ClubEmblemData data, ClubInventoryContent inventory)
    {
        emblem.SetEmblemPattern(data);
        itemNameText.text = data.Name;
        // itemClass is set from the emblem data before updateTag reads it to pick the tag.
        itemClass = EmblemManager.GetTagByData(data);

        updateTag();
        
        // Nodes are reused, so earlier click listeners are removed before this gift's ID is bound.
        nodeButton.onClick.RemoveAllListeners();
        nodeButton.onClick.AddListener(() =>
        {
            // giftID is captured when the node is filled, so the click claims the gift this node
            // was last bound to.
            NetworkController.Instance.ClaimGiftItem(giftID, (success, result) =>
            {
                Debug.Log(result);
                if (!success)
                {
                    return;
                }
                // The club data is overwritten from the result only when the claim succeeds.
                Singleton<UserManager>.Instance.ClubData = NetworkResponseHelper.GetData<ClubData>
                    (NetworkKeys.clubData, result);
                                
                // The popup's text fills the localized fame-gift-claimed format with the emblem's
                // name.
                EmblemGetPopup popup = (EmblemGetPopup)UIManager.inst.SpawnPopup("EmblemGetPopup");
                popup.SetEmblemData(data);
                popup.SetBackDropText(string.Format( Singleton<LocalizationManager>.Instance.GetText
                    (LocalizationKeys.Club.fame_gift_claimed), data.Name));
                //ชุดนี้มีการเปลี่ยนแปลง list ใน dict clubdata.emblem ทำให้ indexโดน reset 
                inventory.UpdateToggleContent();
                
                
            });
        });
    }
}
