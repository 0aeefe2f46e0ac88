/*
 * Runs a yes/no dialog that reports one Result to a single stored callback. Confirm and Cancel
 * invoke the callback and then deactivate the popup, while the base close button reports Close
 * without deactivating here.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmPopup : BasePopup
{
	public enum Result
	{
		Confirm,
		Cancel,
		Close
	}

	[SerializeField]
	private Button cancelButton, confirmButton;

	[SerializeField]
	private TextMeshProUGUI tx_cancelButton, tx_confirmButton;

	[SerializeField]
	private TextMeshProUGUI title, message;

	private Action<Result> callback;

	private void Start()
	{
		confirmButton.onClick.AddListener(Confirm);
		cancelButton.onClick.AddListener(Cancel);
	}

	/// <summary>
	/// Only replaces the callback; the title, the message and the close-button wiring are left
	/// unchanged.
	/// </summary>
	public void ShowMessage(Action<Result> callbackFunction = null)
	{
		this.callback = callbackFunction;	
	}

    public void SetPopup(string txNoButton, string txYesButton)
	{
		tx_cancelButton.text = txNoButton;
		tx_confirmButton.text = txYesButton;
	}

	public void ShowMessage(string title, string message, Action<Result> callbackFunction = null)
	{
		this.title.text = title;
		this.message.text = message;

		this.callback = callbackFunction;

		// On each call of this overload, Close is added as a listener to the close button
		// inherited from BasePopup.
		closeButton.onClick.AddListener(Close);
	}

    private void Confirm()
	{
		print("Confirm");
		if (callback != null)
		{
			callback(Result.Confirm);
		}
		Deactivate();
	}

	private void Cancel()
	{
		print("Cancel");

		if (callback != null)
		{
			callback(Result.Cancel);
		}
		Deactivate();
	}

	private void Close()
	{
		print("Close");

		if (callback != null)
		{
			callback(Result.Close);
		}
	}
}
