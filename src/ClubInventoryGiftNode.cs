/*
 * Shop and inventory node base that keeps one tag sprite per item class and shows the sprite that
 * matches its current class. Subclasses fill the name text and button, set itemClass, and then
 * call updateTag to refresh the badge.
 */
using Firebase.Analytics;
using Newtonsoft.Json.Linq;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

public class ClubInventoryGiftNode : MonoBehaviour
{
    [SerializeField] protected Sprite premiumTag, officialTag, freeTag, clubFameTag;
    [SerializeField] protected UnityEngine.UI.Image tagImage;
    [SerializeField] protected UnityEngine.UI.Button nodeButton;
    [SerializeField] protected TMPro.TextMeshProUGUI itemNameText;

    /// <summary>
    /// NONE means the tag is hidden if updateTag runs before any class has been assigned.
    /// </summary>
    [SerializeField] protected ShopItemClass itemClass = ShopItemClass.NONE;

    protected void updateTag()
    {
        // NONE and REGULAR hide the tag image, and each of the other four classes shows it with
        // its own sprite. A class without a case leaves the image as it was.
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
}
