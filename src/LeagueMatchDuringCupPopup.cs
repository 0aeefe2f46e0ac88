/*
 * Asks the player to confirm a league match while a cup is running, with a checkbox to skip the
 * question for the rest of the day. The choice is stored in PlayerPrefs as the player's ID and the
 * date. The static ShouldShowThisPopupAgainToday reads that record back, and the caller learns the
 * player's answer through the closed callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class LeagueMatchDuringCupPopup : BasePopup
{
    [SerializeField] Button cancelButton;
    [SerializeField] Button confirmButton;
    [SerializeField] TMPro.TextMeshProUGUI cancelButtonText;
    [SerializeField] TMPro.TextMeshProUGUI confirmButtonText;
    [SerializeField] TMPro.TextMeshProUGUI titleText;
    [SerializeField] TMPro.TextMeshProUGUI messageText;
    [SerializeField]
    TMPro.TextMeshProUGUI doNotShowText;
    [SerializeField] Toggle checkBox;

    public const string playerPerfIdKey = "DoNotShowPopupId";
    public const string playerPerfDateKey = "DoNotShowPopupDate";

    private UnityEngine.Events.UnityAction<bool> onClosedCallback;
    private bool isConfirmSelected = false;


    void OnEnable()
    {
        // The checkbox starts unchecked on every showing.
        checkBox.isOn = false;
    }

    void Start()
    {
        confirmButton.onClick.AddListener(Confirm);
        cancelButton.onClick.AddListener(Deactivate);

        LocalizationManager lm = LocalizationManager.Instance;
        titleText.text = lm.GetText(LocalizationKeys.Menu.cup_confirm_title);
        messageText.text = lm.GetText(LocalizationKeys.Menu.cup_confirm_body);
        doNotShowText.text = lm.GetText(LocalizationKeys.Menu.cup_confirm_checkbox);
        confirmButtonText.text = lm.GetText(LocalizationKeys.Menu.proceed);
        cancelButtonText.text = lm.GetText(LocalizationKeys.Menu.cancel);
    }
    /// <summary>
    /// Returns false only when both keys exist, the stored ID matches the current user and the
    /// stored date is today. A record belonging to a different player is deleted.
    /// </summary>
    public static bool ShouldShowThisPopupAgainToday()
    {
        var playerIDString = PlayerPrefs.GetString(playerPerfIdKey);
        var dateString = PlayerPrefs.GetString(playerPerfDateKey);

        if (string.IsNullOrEmpty(playerIDString)
            || string.IsNullOrEmpty(dateString))
        {
            return true;
        }
        System.Guid playerID = new System.Guid(playerIDString);
        // The date is parsed with the current culture, matching the default ToString used when it
        // is saved; a date it cannot read shows the popup.
        System.DateTime lastShowDate;
        if (!System.DateTime.TryParse(dateString, out lastShowDate))
        {
            return true;
        }

        UserData userData = UserManager.Instance.UserData;
        if (playerID != userData.ID)
        {
            PlayerPrefs.DeleteKey(playerPerfIdKey);
            PlayerPrefs.DeleteKey(playerPerfDateKey);
            return true;
        }

        // Comparing with DateTime.Now.Date ends the suppression at local midnight.
        System.DateTime today = System.DateTime.Now.Date;
        if (lastShowDate != today)
        {
            return true;
        }
        return false;
    }
    

    public void SetOnClosedCallback(UnityEngine.Events.UnityAction<bool> callback)
    {
        onClosedCallback = callback;
    }

    /// <summary>
    /// Ticking the box saves the current user's ID and today's date. Confirming without the box
    /// ticked leaves any earlier record unchanged.
    /// </summary>
    void Confirm()
    {
        isConfirmSelected = true;
        if (true == checkBox.isOn)
        {
            System.Guid playerID = UserManager.Instance.UserData.ID;
            System.DateTime today = System.DateTime.Now.Date;
            string playerIDString = playerID.ToString();
            string dateString = today.ToString();
            PlayerPrefs.SetString(playerPerfIdKey, playerIDString);
            PlayerPrefs.SetString(playerPerfDateKey, dateString);
        }

        Deactivate();
    }

    /// <summary>
    /// Cancel routes here directly, so the callback receives false; Confirm sets the flag first, so
    /// it receives true. The callback is cleared after one call, and the flag is reset for the next
    /// showing.
    /// </summary>
    public override void Deactivate()
    {
        base.Deactivate();
        if (onClosedCallback != null)
        {
            onClosedCallback(isConfirmSelected);
            onClosedCallback = null;
        }
        isConfirmSelected = false;
    }
}
