/*
 * Confirmation dialog for a sale. SetSellData shows the price and stores a callback; confirm runs
 * that callback and then closes, while cancel closes without calling it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using System;

public class SellPopup : BasePopup
{
    [SerializeField]
    private Button cancelButton;
    [SerializeField]
    private Button confirmButton;
    [SerializeField]
    private TextMeshProUGUI priceText;
    System.Action callback;

    public SellPopup()
    {
    }

    void Start()
    {
        confirmButton.onClick.AddListener(OnConfirm);
        cancelButton.onClick.AddListener(Deactivate);
    }

    public void SetSellData(int price, System.Action callbackFunction = null)
    {
        callback = callbackFunction;
        this.priceText.text = price.ToString();
    }

    void OnConfirm()
    {
        // A null callback is allowed, in which case confirm only closes.
        if (callback != null)
            callback();
        Deactivate();
    }
}
