/*
 * Shows one inventory jersey with its shop tag and lets the player equip, sell or remove it. One
 * of the SetJerseySelectPopupData overloads stores the jersey and the inventory view it belongs
 * to. SetFree and SetUsed then decide which buttons appear. The button handlers wired in Start act
 * on the stored jerseyData; after the server helper answers, each shows a backdrop message,
 * repopulates the inventory list and closes. Equipping adds one step: it first runs
 * CheckingJerseyTexture, which waits behind a loader for JerseyManager to finish before the UI and
 * local club data are updated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using System;

public class SelectJerseyPopup : BasePopup
{
    /// <summary>
    /// Tag sprites picked by updateTag according to itemClass; NONE and REGULAR show no tag.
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
    private TextMeshProUGUI jerseyNameText;

    [SerializeField]
    private TextMeshProUGUI additionalTitleText;

    [SerializeField]
    private SetJerseyTemplate jersey;

    [SerializeField]
    private string jerseyName;
    [SerializeField]
    private string premiumJerseyName;

    /// <summary>
    /// Stays null until a data setter runs; every button handler reads it.
    /// </summary>
    private ClubJerseyData jerseyData;
    /// <summary>
    /// Inventory view whose PopulateJerseyList refreshes the list after a jersey is used, sold or
    /// removed.
    /// </summary>
    private ClubInventoryContent inventoryContent;

    [SerializeField]
    protected ShopItemClass itemClass = ShopItemClass.NONE;

    public SelectJerseyPopup()
    {
    }

    void Start()
    {
        // Added once in Start, so showing the popup repeatedly does not stack handlers.
        useButton.onClick.AddListener(useJersey);
        sellButton.onClick.AddListener(sellJersey);
        removeButton.onClick.AddListener(removeJersey);
    }

    void updateTag()
    {
        // NONE and REGULAR hide the tag; any value outside the listed cases leaves the image as
        // the previous item set it.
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
    /// Gets the tag from JerseyManager; the overload below lets the caller supply it.
    /// </summary>
    public void SetJerseySelectPopupData(ClubJerseyData data, ClubInventoryContent inventory)
    {
        jerseyData = data;
        inventoryContent = inventory;
        this.jerseyNameText.text = data.Name;

        itemClass = JerseyManager.GetTagByData(jerseyData);

        updateTag();
        jersey.SetShirtPattern(jerseyData);
    }

    public void SetJerseySelectPopupData(ClubJerseyData data, ShopItemClass tag, ClubInventoryContent inventory)
    {
        jerseyData = data;
        inventoryContent = inventory;
        this.jerseyNameText.text = data.Name;

        itemClass = tag;

        updateTag();
        jersey.SetShirtPattern(jerseyData);
    }

    /// <summary>
    /// Exactly one of Remove (free item) or Sell (paid item) is shown by this method.
    /// </summary>
    public void SetFree(bool free)
    {
        removeButton.gameObject.SetActive(free);
        sellButton.gameObject.SetActive(!free);
    }

    /// <summary>
    /// Must be called after SetFree, because SetFree would otherwise re-show a button that
    /// DeactiveUseButton hides for the equipped jersey.
    /// </summary>
    public void SetUsed(bool use)
    {
        if (use)
            DeactiveUseButton();
        else
            ActiveUseButton();
    }

    void useJersey()
    {
        ClubJerseyHelper.UpdateCurrentJersey(jerseyData.ID, (bool success) =>
        {
            // A failed update does nothing, leaving the popup open with no message.
            if (success)
            {
                // The success message, list refresh and close wait until the jersey work in
                // CheckingJerseyTexture has finished.
                StartCoroutine(CheckingJerseyTexture(() =>
                {
                    TopMenu.Instance.Menu.SetBackDropPopupText("This jersey has been selected");
                    TopMenu.Instance.Menu.PlayShowBackDropPopup();

                    inventoryContent.PopulateJerseyList();
                    Deactivate();

                    // The local active jersey ID is written only after the server confirms and the
                    // jersey work has completed.
                    Singleton<UserManager>.Instance.ClubData.ActiveJersey = jerseyData.ID;
                    SquadManager.ReverseChange();
                    Club club = Club.Instance;
                    // The home jersey visual is refreshed only when the club screen object exists
                    // and is active.
                    if (club != null && club.gameObject.activeSelf && club.HomeJersey != null)
                    {
                        club.HomeJersey.RefreshJerseyVisual();
                    }
                }));
            }
        });
    }

    /// <summary>
    /// Shows the loader, starts JerseyManager's club jersey preparation, then polls isBusy once per
    /// frame. The loader is hidden and callBack runs only after isBusy is false; if it never
    /// clears, the loader stays up and callBack never runs.
    /// </summary>
    IEnumerator CheckingJerseyTexture(Action callBack)
    {
        LoaderPopup.Show();
        JerseyManager.inst.PrepareToSaveClubJersey(null);
        yield return new WaitWhile(() => JerseyManager.inst.isBusy);
        LoaderPopup.Hide();
        callBack();
    }

    void sellJersey()
    {
        // SellPopup runs the callback only when its confirm button is pressed; cancelling leaves
        // the jersey untouched.
        SellPopup popup = (SellPopup)UIManager.inst.SpawnPopup("SellPopup");
        popup.SetSellData(jerseyData.TokenPrice, () =>
        {
            TopMenu.Instance.StartUpdatingItemsAmount();
            ClubJerseyHelper.RemoveJersey(jerseyData.ID, () =>
            {
                TopMenu.Instance.Menu.SetBackDropPopupText("This jersey has been sold");
                TopMenu.Instance.Menu.PlayShowBackDropPopup();

                inventoryContent.PopulateJerseyList();
                Deactivate();

                // The last numeric argument is the price with a floor of 3: a price of 2 passes 3,
                // a price of 8 passes 8.
                UIManager.inst.SetFlyObject(UIManager.IconType.Token, this.GetComponent<RectTransform>(),
                    jerseyData.TokenPrice, jerseyData.TokenPrice >= 3 ? jerseyData.TokenPrice : 3, false);
            });
        });
    }

    void removeJersey()
    {
        // Confirm-then-delete flow like selling, without any token animation or item amount
        // update.
        RemovePopup popup = (RemovePopup)UIManager.inst.SpawnPopup("RemovePopup");
        popup.SetRemoveData(() =>
        {
            ClubJerseyHelper.RemoveJersey(jerseyData.ID, () =>
            {
                TopMenu.Instance.Menu.SetBackDropPopupText("This jersey has been removed");
                TopMenu.Instance.Menu.PlayShowBackDropPopup();

                inventoryContent.PopulateJerseyList();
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
    /// Hiding sell and remove prevents disposing of the equipped jersey from this popup.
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
