/*
 * Inventory node for a jersey received as a gift. It draws the jersey, names and tags it, and
 * wires its button to claim the gift through NetworkController. On a successful claim, the
 * returned club data replaces the user's, a jersey popup appears, and the inventory view
 * refreshes.
 */
using Firebase.Analytics;
using Newtonsoft.Json.Linq;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

public class ClubInventoryJerseyGiftNode : ClubInventoryGiftNode
{
    [SerializeField] private SetJerseyTemplate jersey;

    [SerializeField] private string jerseyName, premiumJerseyName;

    public void SetJerseyItemNodeData(Guid giftID, ClubJerseyData data, ClubInventoryContent inventory)
    {
        jersey.SetShirtPattern(data);
        itemNameText.text = data.Name;
        itemClass = JerseyManager.GetTagByData(data);
        updateTag();

        // Clearing the listeners first stops a reused node from also claiming an earlier gift when
        // it is pressed.
        nodeButton.onClick.RemoveAllListeners();
        nodeButton.onClick.AddListener(() =>
        {
            NetworkController.Instance.ClaimGiftItem(giftID, (success, result) =>
            {
                Debug.Log(result);
                // A failed call, or a response with no club data, ends the callback here, so
                // nothing is stored or shown.
                var clubData = success ? NetworkResponseHelper.GetData<ClubData>(NetworkKeys.clubData, result) : null;
                if (clubData == null) return;
                UserManager.Instance.ClubData = clubData;
                var popup = UIManager.inst.SpawnPopup("JerseyGetPopup") as JerseyGetPopup;
                popup.SetJerseyData(data);
                popup.SetBackDropText(string.Format(LocalizationManager.Instance.GetText(LocalizationKeys.Club.fame_gift_claimed), data.Name));
                // This runs last so the inventory is rebuilt from the club data that was just
                // stored.
                inventory.UpdateToggleContent();
            });
        });

    }
}
