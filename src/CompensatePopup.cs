/*
 * Shows a compensation popup with a message and up to five reward amounts, each having its own
 * text, icon and, except for money, a spacer object. Each of these appears only when its amount is
 * positive. Callers fill the popup through Set or the individual Give methods, and can override
 * the title, the compensation line and the button label with SetTitle. Closing by the done button
 * or by a direct Deactivate call runs base deactivation first and then the single registered
 * callback through Done.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Newtonsoft.Json;

public class CompensatePopup : BasePopup
{
	[Header("Message")]
	[SerializeField] TextMeshProUGUI titleText;
	[SerializeField] TextMeshProUGUI messageText;
	[SerializeField] TextMeshProUGUI compensationText;

	[Header("Compensate")]
	[SerializeField] TextMeshProUGUI moneyText;
	[SerializeField] TextMeshProUGUI tokenText;
	[SerializeField] TextMeshProUGUI healthText;
	[SerializeField] TextMeshProUGUI moraleText;
	[SerializeField] TextMeshProUGUI restsText;
	[SerializeField] GameObject moneyIcon;
	[SerializeField] GameObject tokenIcon;
	[SerializeField] GameObject healthIcon;
	[SerializeField] GameObject moraleIcon;
	[SerializeField] GameObject restsIcon;
	[SerializeField] GameObject tokenSpace;
	[SerializeField] GameObject healthSpace;
	[SerializeField] GameObject moraleSpace;
	[SerializeField] GameObject restsSpace;

	[Header("DoneButton")]
	[SerializeField] TextMeshProUGUI doneText;
	[SerializeField] Button doneButton;

	UnityEngine.Events.UnityAction onClosedCallback;

	/// <summary>
	/// The three defaults line up, in order, with SetTitle's three parameters; nothing in this
	/// class applies them itself.
	/// </summary>
	string str_title = "Compensation";
	string defaultCompensationText = "Your compensation has already been sent to \nthe club's savings.";
	string defaultDoneText = "accept";

	public string DefaultTitle { get { return str_title; } }
	public string DefaultStrCompensation { get { return defaultCompensationText; } }
	public string DefaultStrDoneButton { get { return defaultDoneText; } }

	private void Start()
	{
		doneButton.onClick.AddListener(OnClickDoneButton);
	}

	public void Set(string message, decimal money, int token, int health, int morale, int rests)
	{
		SetMessageText(message);
		GiveCompensate(money, token, health, morale, rests);
	}

	public void Done()
	{
		if (onClosedCallback != null)
		{
			onClosedCallback();
		}
	}

	public override void Deactivate()
	{
		base.Deactivate();

		// Runs after base.Deactivate, so the callback sees the popup already deactivated; the
		// callback stays registered afterwards.
		Done();
	}

    public void OnClickDoneButton()
	{
		// Skips while the base popup's isClose flag is set, so a repeat click doesn't run
		// Deactivate and the callback again.
		if (isClose) return;

		Deactivate();
	}

	public void SetOnClosedCallback(UnityEngine.Events.UnityAction onClosedCallback)
	{
		this.onClosedCallback = onClosedCallback;
	}

	public void SetMessageText(string message)
	{
		messageText.text = message;
	}

    public void SetTitle(string tx_title, string tx_compensation, string tx_done)
	{
		titleText.text = tx_title;
		compensationText.text = tx_compensation;
		doneText.text = tx_done;
	}

	public void ResetCompensate()
	{
		// Passing zeros hides every amount, icon and spacer, because each Give method shows its
		// objects only for values above zero.
		GiveCompensate(0, 0, 0, 0, 0);
	}

	public void GiveCompensate(decimal money, int token, int health, int morale, int rests)
	{
		GiveMoney(money);
		GiveToken(token);
		GiveHealth(health);
		GiveMorale(morale);
		GiveRests(rests);
	}

	public void GiveMoney(decimal money)
	{
		// The text is written even when hidden: GiveMoney(0), or a negative amount, sets the text
		// but deactivates both the text and the icon.
		moneyText.text = money.FormatNumberToMillions();
		moneyText.gameObject.SetActive(money > 0);
		moneyIcon.gameObject.SetActive(money > 0);
	}

	public void GiveToken(int token)
	{
		tokenText.text = token.ToString();
		tokenText.gameObject.SetActive(token > 0);
		tokenIcon.gameObject.SetActive(token > 0);
		tokenSpace.gameObject.SetActive(token > 0);
	}

	public void GiveHealth(int health)
	{
		healthText.text = health.ToString();
		healthText.gameObject.SetActive(health > 0);
		healthIcon.gameObject.SetActive(health > 0);
		healthSpace.gameObject.SetActive(health > 0);
	}

	public void GiveMorale(int morale)
	{
		moraleText.text = morale.ToString();
		moraleText.gameObject.SetActive(morale > 0);
		moraleIcon.gameObject.SetActive(morale > 0);
		moraleSpace.gameObject.SetActive(morale > 0);
	}

	public void GiveRests(int rests)
	{
		restsText.text = rests.ToString();
		restsText.gameObject.SetActive(rests > 0);
		restsIcon.gameObject.SetActive(rests > 0);
		restsSpace.gameObject.SetActive(rests > 0);
	}
}
