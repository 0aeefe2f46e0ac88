/*
 * Lets the player rename the club stadium for a token cost read from game settings. OnEnable and
 * Deactivate reset the field to the stored name. Each edit strips special characters, then picks
 * between the plain and the priced confirm button and enables them only for a changed, non-empty
 * name. Both buttons call ChangeStadiumName, which closes without a request if the name is
 * unchanged and opens the token shop if gold coins fall short. Otherwise it sends the rename and
 * replaces local club data from the response before raising OnStadiumNameChanged.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using TMPro;

public class StadiumNameEditPopup : BasePopup
{
    [SerializeField]
    private InputField inputField;

    [SerializeField]
    private Button confirmButton;

    [SerializeField]
    private Button confirmButtonWithPrice;

    [SerializeField]
    private TextMeshProUGUI priceText;

    public UnityAction OnStadiumNameChanged;

    /// <summary>
    /// Assigning inputField.text inside the handler fires onValueChanged again. This flag lets that
    /// nested call skip sanitising and go straight to the button update, then reset the flag.
    /// </summary>
    private bool ignoreRemoveSpecialCharacters;

    private void Start()
    {
        inputField.onValueChanged.AddListener(delegate
        {
            if (!ignoreRemoveSpecialCharacters)
            {
                ignoreRemoveSpecialCharacters = true;
                // Trace: typing "ab!" cleans to "ab", the assignment re-enters with the flag set,
                // the nested call updates buttons for "ab", and the outer call returns.
                string text = StringUtilHelper.RemoveSpecialCharacters(inputField.text);
                if (text != inputField.text)
                {
                    inputField.text = text;
                    return;
                }
            }
            string typedName = inputField.text;
            string currentName = Singleton<UserManager>.Instance.ClubData.StadiumName;
            ignoreRemoveSpecialCharacters = false;
            // The plain button is used when nothing would be charged: an unchanged or empty name,
            // or a price of zero. With a price of 5 and a new name, the priced button shows.
            bool useConfirmButton = typedName == currentName || string.IsNullOrEmpty(typedName) || GetChangeNamePrice() == 0;
            SetConfirmWithPriceButton(useConfirmButton);
            SetInteractableConfirmButton(!string.IsNullOrEmpty(typedName) && typedName != currentName);
        });
        confirmButtonWithPrice.onClick.AddListener(ChangeStadiumName);
        confirmButton.onClick.AddListener(ChangeStadiumName);
    }

    private void ResetInputField()
    {
        inputField.text = Singleton<UserManager>.Instance.ClubData.StadiumName;
    }

    public override void Deactivate()
    {
        base.Deactivate();
        ResetInputField();
    }

    private void OnEnable()
    {
        ResetInputField();
        SetConfirmWithPriceButton(true);
        SetInteractableConfirmButton(false);
        SetPriceText(Singleton<DataManager>.Instance.GameSettings.TokenCostForChangeStadiumDetail);
    }

    private void ChangeStadiumName()
    {
        if (inputField.text == Singleton<UserManager>.Instance.ClubData.StadiumName)
        {
            Deactivate();
            return;
        }
        // Funds are checked on the client against goldCoin before any request is sent.
        if (Singleton<UserManager>.Instance.UserData.goldCoin < Singleton<DataManager>.Instance.GameSettings.TokenCostForChangeStadiumDetail)
        {
            UIManager.inst.SpawnPopup("TokenPackPopup");
            return;
        }

        LoaderPopup.Show();
        NetworkController.Instance.ChangeStadiumName(inputField.text, (bool success, JObject data) =>
        {
            Debug.Log(data);
            LoaderPopup.Hide();
            // On failure the loader is hidden, but the popup stays open with the typed name.
            if (!success)
                return;

            // The whole ClubData object is replaced from the response, so the stored stadium name
            // comes from the server, not from the input field.
            Singleton<UserManager>.Instance.ClubData = NetworkResponseHelper.GetData<ClubData>(NetworkKeys.clubData, data);
            Singleton<UserManager>.Instance.UpdateInAppItemsAmount(data, true);
            if (OnStadiumNameChanged != null)
                OnStadiumNameChanged();
            Deactivate();
        });
    }

    private void SetPriceText(int price)
    {
        priceText.text = price.ToString();
    }

    private int GetChangeNamePrice()
    {
        return Singleton<DataManager>.Instance.GameSettings.TokenCostForChangeStadiumDetail;
    }

    public void SetConfirmWithPriceButton(bool sameText)
    {
        confirmButtonWithPrice.gameObject.SetActive(!sameText);
        confirmButton.gameObject.SetActive(sameText);
    }

    /// <summary>
    /// Only writes interactable when it differs from the current state.
    /// </summary>
    private void SetInteractableConfirmButton(bool isInteractable)
    {
        if (confirmButton.IsInteractable() != isInteractable)
            confirmButton.interactable = isInteractable;
        if (confirmButtonWithPrice.IsInteractable() != isInteractable)
            confirmButtonWithPrice.interactable = isInteractable;
    }
}
