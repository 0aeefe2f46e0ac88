using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup for the item packs, one tab per pack type. Callers pick the tab it opens on with
/// SetStartTab; tapping a tab toggle switches the shown content.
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

    [SerializeField] private RectTransform warningGroup = null;
    [SerializeField] private Text warningText = null;

    void Awake() {
        // Added once; SetStartTab may run before Start, right after the popup is spawned.
        foreach (Toggle toggle in new[] { cashToggle, healthPackToggle, moraleToggle, restPackToggle }) {
            toggle.onValueChanged.AddListener((bool isOn) => SetTabContent());
        }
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
