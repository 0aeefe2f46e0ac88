/*
 * Club shop canvas with jersey, emblem and deals toggles that Open switches between. When enabled
 * it sets the top-menu state and notifies the menu. DisplayBackButtonToClubInventory turns on the
 * top-menu subtitle with a localized title and registers a back callback that reopens the club
 * inventory. isBackButtonDisplayed records that registration, so OnDisable unregisters the
 * callback only when it was added.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ClubShop : BaseContentCanvas
{
    public enum ITEMTYPE
    {
        JERSEY,
        EMBLEM,
        SHOP
    }

    [SerializeField] Toggle jerseyToggle;
    [SerializeField] Toggle emblemToggle;
    [SerializeField] Toggle dealsToggle;

    /// <summary>
    /// True only between DisplayBackButtonToClubInventory and the next OnDisable.
    /// </summary>
    private bool isBackButtonDisplayed;

    private void Start()
    {
        base.Init();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        TopMenu.Instance.SetSubtitleMode(false);
        TopMenu.Instance.SetInfoButton(true);

        TopMenu.Instance.Menu.OnClubShopEnabled();
    }

    /// <summary>
    /// No base call, so the base subtitle reset does not run on disable.
    /// </summary>
    protected override void OnDisable()
    {
        if (isBackButtonDisplayed == false)
        {
            return;
        }
        TopMenu topMenu = TopMenu.Instance;
        topMenu.UnregisterOnbackButtonPressedCallback(OnBackButtonPressed);

        isBackButtonDisplayed = false;
    }

    /// <summary>
    /// Switch subpage toggle based on input
    /// </summary>
    public void Open(ITEMTYPE itemType)
    {
        switch (itemType)
        {
            case ITEMTYPE.EMBLEM:
                emblemToggle.isOn = true;
                break;
            case ITEMTYPE.JERSEY:
                jerseyToggle.isOn = true;
                break;
            case ITEMTYPE.SHOP:
                dealsToggle.isOn = true;
                break;
        }
    }

    /// <summary>
    /// Display back button so user can go back to club inventory.
    /// Set subtitle mode to true.
    /// </summary>
    public void DisplayBackButtonToClubInventory()
    {
        // Requires the shop to be active; otherwise it logs an error and registers nothing.
        if (gameObject.activeSelf == false)
        {
            Debug.LogError("ClubShop: do not call DisplayBackButtonToClubInventory() while ClupShop is not yet diaplyed.");
            return;
        }

        isBackButtonDisplayed = true;

        // The subtitle comes from PageKey, which is stored lowercase, localized and then
        // uppercased.
        string text = LocalizationManager.Instance.GetText(PageKey);
        string capitalizedText = text.ToUpper();

        TopMenu topMenu = TopMenu.Instance;
        topMenu.SetSubtitleMode(true);
        topMenu.SetBackTitleText(capitalizedText);

        topMenu.RegisterOnBackButtonPressedCallback(OnBackButtonPressed);
    }

    private void OnBackButtonPressed()
    {
        TopMenu.Instance.Menu.OpenPage("club", "club_inventory");
    }
}
