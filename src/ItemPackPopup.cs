using System.Collections;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup for the item packs, one tab per pack type, each listing the in-app packages of its item
/// bought with tokens. Callers pick the tab it opens on with SetStartTab; tapping a tab toggle
/// switches the shown content.
/// </summary>
public class ItemPackPopup : BasePopup {
    public enum ItemPackType {
        Cash,
        HealthPack,
        Morale,
        RestPack
    }

    [SerializeField] private float openWarningTime = 2.5f;

    [SerializeField] private Toggle cashToggle = null;
    [SerializeField] private Toggle healthPackToggle = null;
    [SerializeField] private Toggle moraleToggle = null;
    [SerializeField] private Toggle restPackToggle = null;
    [SerializeField] private RectTransform cashContent = null;
    [SerializeField] private RectTransform healthPackContent = null;
    [SerializeField] private RectTransform moraleContent = null;
    [SerializeField] private RectTransform restPackContent = null;

    [SerializeField] private ItemPackNode packageNode = null;

    [SerializeField] private RectTransform warningGroup = null;
    [SerializeField] private Text warningText = null;

    /// <summary>
    /// Set while a purchase is in flight so repeated taps on a pack do not send a second purchase.
    /// </summary>
    private bool IsBusy;

    void Awake() {
        // Added once; SetStartTab may run before Start, right after the popup is spawned.
        foreach (Toggle toggle in new[] { cashToggle, healthPackToggle, moraleToggle, restPackToggle }) {
            toggle.onValueChanged.AddListener((bool isOn) => SetTabContent());
        }

        // One row per package of the in-app item data, in the content of its item's tab.
        foreach (DataManager.InAppPackage package in DataManager.Instance.InAppItemSettings.InAppItemPackage.Values) {
            ItemPackNode node = Instantiate(packageNode, GetContent(package.ItemType), false);
            // A cash pack gives its amount per league level, the level that the purchase sends.
            node.AmountText.text = package.ItemType == DataManager.InAppItemType.Cash
                ? ((decimal)package.Amount * UserManager.Instance.ClubData.ClubLevel).FormatNumberToMillions()
                : package.Amount.ToString();
            node.CostText.text = package.Cost.ToString();
            node.BuyButton.onClick.AddListener(() => BuyPackage(package));
        }
    }

    RectTransform GetContent(DataManager.InAppItemType type) {
        switch (type) {
            case DataManager.InAppItemType.HealthPack: return healthPackContent;
            case DataManager.InAppItemType.MoralePack: return moraleContent;
            case DataManager.InAppItemType.RestPack: return restPackContent;
            default: return cashContent;
        }
    }

    /// <summary>
    /// With too few tokens the token packs open and nothing is sent; otherwise the package is
    /// bought and the reply's item amounts are shown on the top menu.
    /// </summary>
    void BuyPackage(DataManager.InAppPackage package) {
        if (IsBusy) {
            return;
        }

        if (UserManager.Instance.UserData.goldCoin < package.Cost) {
            UIManager.inst.SpawnPopup("TokenPackPopup");
            return;
        }

        IsBusy = true;
        LoaderPopup.Show();

        NetworkController.Instance.PurchasePackage(package.PackageName, (bool success, JObject data) => {
            Debug.Log(data);
            IsBusy = false;
            LoaderPopup.Hide();
            UserManager.Instance.UpdateInAppItemsAmount(data);
        });
    }

    /// <summary>
    /// Turns on the tab of this pack type and off the others, and shows only its content.
    /// </summary>
    public void SetStartTab(ItemPackType type) {
        cashToggle.isOn = type == ItemPackType.Cash;
        healthPackToggle.isOn = type == ItemPackType.HealthPack;
        moraleToggle.isOn = type == ItemPackType.Morale;
        restPackToggle.isOn = type == ItemPackType.RestPack;
        SetTabContent();
    }

    void SetTabContent() {
        cashContent.gameObject.SetActive(cashToggle.isOn);
        healthPackContent.gameObject.SetActive(healthPackToggle.isOn);
        moraleContent.gameObject.SetActive(moraleToggle.isOn);
        restPackContent.gameObject.SetActive(restPackToggle.isOn);
    }

    public void ShowWarningGroup() {
        warningText.text = "We don't have enough cash to sign the player. Get more cash to sign him.";
        StartCoroutine(PlayWarningGroup());
    }

    /// <summary>
    /// Shows the warning for openWarningTime seconds, 2.5 by default, then hides it again.
    /// </summary>
    IEnumerator PlayWarningGroup() {
        warningGroup.gameObject.SetActive(true);
        yield return new WaitForSeconds(openWarningTime);
        warningGroup.gameObject.SetActive(false);
    }
}
