/*
 * Fills in the contract tab of a player view with contract, wage and value texts, and opens one of
 * four confirmation panels (extend, sell at auction, sell now, sack) when its action button is
 * clicked. Start attaches handlers to all twelve buttons once and then localizes the static
 * labels, so every Inspector reference must be set before the scene starts. The owner calls the
 * Set methods to push numbers in and SetButtonState to choose which actions are offered. The
 * extend and sell-now confirm buttons hide their panel and pass the current player's ID back to
 * the PlayerViewPopup. Before selling, any unsaved squad changes are settled through a
 * ConfirmPopup.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerViewContractContent : MonoBehaviour {
	[SerializeField]
	private RectTransform extendContractGroup;
	[SerializeField]
	private RectTransform sellAtAuctionGroup;
	[SerializeField]
	private RectTransform sellNowGroup;
	[SerializeField]
	private RectTransform sackPlayerGroup;

	[SerializeField]
	private Button extendContractConfirmButton;
	[SerializeField]
	private Button extendContractCancelButton;

	[SerializeField]
	private Button sellAtAuctionConfirmButton;
	[SerializeField]
	private Button sellAtAuctionCancelButton;

	[SerializeField]
	private Button sellNowConfirmButton;
	[SerializeField]
	private Button sellNowCancelButton;

	[SerializeField]
	private Button sackPlayerConfirmButton;
	[SerializeField]
	private Button sackPlayerCancelButton;

	[SerializeField]
	private Button renewButton;
	[SerializeField]
	private Button sellAtAuctionButton;
	[SerializeField]
	private Button sellNowButton;
	[SerializeField]
	private Button sackButton;

	[SerializeField]
	private Text yearLeftText;
	[SerializeField]
	private Text yearDescText;
	[SerializeField]
	private Text seasonText1;
	[SerializeField]
	private Text seasonText2;
	[SerializeField]
	private Text marketValueText;
	[SerializeField]
	private Text seasonWageText;

	[SerializeField]
	private Text extendYearLeftText;
	[SerializeField]
	private Text extendWageText;
	[SerializeField]
	private Text extendOneTimeBonusText;

	[SerializeField]
	private Text sellAuctionMarketValueText;
	[SerializeField]
	private Text sellAuctionStartPriceText;
	[SerializeField]
	private Text sellNowEarnText;
	[SerializeField]
	private Text sackPlayOffText;

	[SerializeField]
	private float currentValue;
	[SerializeField]
	private float valueAdded = 1000.0f;

	[SerializeField] private Text seasonWageDescriptionText;

	#region localizationText

	[SerializeField]
	private Text contractTitle;
	[SerializeField]
	private Text marketValueTitle;
	[SerializeField]
	private Text seasonWageTitle;
	[SerializeField]
	private Text marketValueDescriptionText;
	[SerializeField]
	private Text sellDescriptionText;
	[SerializeField]
	private Text sellConfirmDescriptionText;
	[SerializeField]
	private Text youWillEarnTitle;
	[SerializeField]
	private Text sellNowConfirmTitleText;
	

	[Header("localizationText")]
	[Header("Contract ConfirmPopup")]
	[Header("ExtendContact")]
	[SerializeField]
	private Text contract_extend_title;
	[SerializeField]
	private Text contract_extend_oneTimeTitle;
	[SerializeField]
	private Text contract_extend_wageTitle;
	[SerializeField]
	private Text contract_extend_durationTitle;
	[SerializeField]
	private Text contract_extend_cancelButton;
	[SerializeField]
	private Text contract_extend_confirmButton;

	[Header("SellAtAuction")]
	[SerializeField]
	private Text contract_sellAtAuction_title;
	[SerializeField]
	private Text contract_sellAtAuction_marketValueTitle;
	[SerializeField]
	private Text contract_sellAtAuction_startingPriceTitle;
	[SerializeField]
	private Text contract_sellAtAuction_cancelButton;
	[SerializeField]
	private Text contract_sellAtAuction_confirmButton;

	[Header("SackPlayer")]
	[SerializeField]
	private Text contract_sackPlayer_title;
	[SerializeField]
	private Text contract_sackPlayer_infoTitle;
	[SerializeField]
	private Text contract_sackPlayer_payoffTitle;
	[SerializeField]
	private Text contract_sackPlayer_cancelButton;
	[SerializeField]
	private Text contract_sackPlayer_confirmButton;
	#endregion

	/// <summary>
	/// Must be assigned. The confirm handlers read the shown player's ID from it when the click
	/// happens and call its ExtendContract or SellPlayer.
	/// </summary>
	public PlayerViewPopup playerViewPopup;

	/// <summary>
	/// Start runs once per component, so each button gets a single handler here and clicks never
	/// fire twice.
	/// </summary>
	private void Start ()
	{
        renewButton.onClick.AddListener(() => 
        {
        	ShowExtendGroup(extendContractGroup);
        });

        sellAtAuctionButton.onClick.AddListener(() =>
        {
        	ShowExtendGroup(sellAtAuctionGroup);
        });

        sellNowButton.onClick.AddListener(() =>
        {
        	ShowExtendGroup(sellNowGroup);
        });

        sackButton.onClick.AddListener(() =>
        {
        	ShowExtendGroup(sackPlayerGroup);
        });

        // The ID is read at click time, so it matches whichever player the popup holds at that
        // moment.
        extendContractConfirmButton.onClick.AddListener(() =>
        {
        	HideExtendGroup(extendContractGroup);
        	
        	playerViewPopup.ExtendContract(playerViewPopup.GetPlayerData().ID);
        });

        extendContractCancelButton.onClick.AddListener(() =>
        {
        	HideExtendGroup(extendContractGroup);
        });

        sellAtAuctionConfirmButton.onClick.AddListener(() =>
        {
        	HideExtendGroup(sellAtAuctionGroup);
        });

        sellAtAuctionCancelButton.onClick.AddListener(() =>
        {
        	HideExtendGroup(sellAtAuctionGroup);
        });

        sellNowConfirmButton.onClick.AddListener(() => 
        {
	        	// With no unsaved squad edits the sale goes straight through. Otherwise the player
	        	// must first save or discard those edits through a confirm popup.
	        	if(!SquadManager.IsDataChanged)
	        	{
		        	HideExtendGroup(sellNowGroup);
		        	
		        	playerViewPopup.SellPlayer(playerViewPopup.GetPlayerData().ID);        		
	        	}
	        	else
	        	{
					string title = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.squad_change_title_sell_player);
					string message = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.squad_change_message_sell_player);
					string yesLabel = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.squad_change_yes_sell_player);
					string noLabel = Singleton<LocalizationManager>.Instance.GetText(LocalizationKeys.Menu.squad_change_no_sell_player);
					// The as cast yields null if the spawned popup is not a ConfirmPopup, and the
					// next line would then throw.
					ConfirmPopup confirmPopup = UIManager.inst.SpawnPopup("ConfirmPopup") as ConfirmPopup;
			            confirmPopup.SetPopup(noLabel, yesLabel);
			            confirmPopup.ShowMessage(title, message, (ConfirmPopup.Result result) =>
			            {
				            // Confirm saves the squad and Cancel discards the edits, and both then
				            // go on to the sale. Only Close aborts and leaves the sell-now panel
				            // open. Any other result value also reaches the sale, because exit
				            // stays false.
				            bool exit = false;
				            if (result == ConfirmPopup.Result.Confirm)
				            {
					            SquadContent.SavePanel.SaveSquad();
				            }
				            else if (result == ConfirmPopup.Result.Cancel)
				            {

					            SquadContent.SavePanel.Cancel();
				            }
				            else if (result == ConfirmPopup.Result.Close)
				            {
					            exit = true;
				            }
				            // Hiding and selling run inside the callback, after the save or
				            // discard call, so the sale follows the settling of the pending edits.
				            if (!exit)
				            {
					           HideExtendGroup(sellNowGroup);
        	
					        	playerViewPopup.SellPlayer(playerViewPopup.GetPlayerData().ID); 
				            }
			            });
	        	}
        });

        sellNowCancelButton.onClick.AddListener(() =>
        {
        	HideExtendGroup(sellNowGroup);
        });

        sackPlayerConfirmButton.onClick.AddListener(() =>
        {
        	HideExtendGroup(sackPlayerGroup);
        });

        sackPlayerCancelButton.onClick.AddListener(() =>
        {
        	HideExtendGroup(sackPlayerGroup);
        });
        
        PrepareLocalization();
	}

	/// <summary>
	/// The texts are fetched once, so they show the language that was active when Start ran. Titles
	/// that sit before a value get a ":" appended.
	/// </summary>
	private void PrepareLocalization()
	{
		LocalizationManager localization = Singleton<LocalizationManager>.Instance;

		contractTitle.text = localization.GetText(LocalizationKeys.Menu.contract);
		marketValueTitle.text = localization.GetText(LocalizationKeys.Menu.value);
		seasonWageTitle.text = localization.GetText(LocalizationKeys.Menu.wage);
		marketValueDescriptionText.text = localization.GetText(LocalizationKeys.Menu.sell_auction);
		sellDescriptionText.text = localization.GetText(LocalizationKeys.Menu.sell_agent);
		sellConfirmDescriptionText.text = localization.GetText(LocalizationKeys.Menu.get_one_share);
		youWillEarnTitle.text = localization.GetText(LocalizationKeys.Menu.you_will_earn);
		sellNowConfirmTitleText.text = localization.GetText(LocalizationKeys.Menu.sell_now);
		
		// GetComponentInChildren returns the first Text on the button or below it, so that label
		// is the one replaced. A button with no Text gives null, and setting text on it throws.
		Text renewText = renewButton.GetComponentInChildren<Text>();
		renewText.text = localization.GetText(LocalizationKeys.Menu.renew);
		
		Text sellAtAuctionText = sellAtAuctionButton.GetComponentInChildren<Text>();
		sellAtAuctionText.text = localization.GetText(LocalizationKeys.Menu.sell_auction_b);
		
		Text sellNowText = sellNowButton.GetComponentInChildren<Text>();
		sellNowText.text = localization.GetText(LocalizationKeys.Menu.sell_now);
		
		Text sellNowConfirmText = sellNowConfirmButton.GetComponentInChildren<Text>();
		sellNowConfirmText.text = localization.GetText(LocalizationKeys.Menu.confirm);
		
		Text sellNowCancelText = sellNowCancelButton.GetComponentInChildren<Text>();
		sellNowCancelText.text = localization.GetText(LocalizationKeys.Menu.cancel);
		
		//Extend Contract
		contract_extend_title.text = localization.GetText(LocalizationKeys.Menu.extend_contract);
		contract_extend_oneTimeTitle.text = localization.GetText(LocalizationKeys.Menu.contract_fee) + ":";
		contract_extend_durationTitle.text = localization.GetText(LocalizationKeys.Menu.duration) + ":";
		contract_extend_cancelButton.text = localization.GetText(LocalizationKeys.Menu.cancel);
		contract_extend_confirmButton.text = localization.GetText(LocalizationKeys.Menu.confirm);
		
		//Sell at auction
		contract_sellAtAuction_title.text = localization.GetText(LocalizationKeys.Menu.sell_auction_b);
		contract_sellAtAuction_marketValueTitle.text = localization.GetText(LocalizationKeys.Menu.value) + ":";
		contract_sellAtAuction_startingPriceTitle.text = localization.GetText(LocalizationKeys.Menu.set_starting_price) + ":";
		contract_sellAtAuction_cancelButton.text = localization.GetText(LocalizationKeys.Menu.cancel);
		contract_sellAtAuction_confirmButton.text = localization.GetText(LocalizationKeys.Menu.confirm);
		
		//Sack Player
		contract_sackPlayer_title.text = localization.GetText(LocalizationKeys.Menu.sack_player);
		contract_sackPlayer_infoTitle.text = localization.GetText(LocalizationKeys.Menu.honor_contract);
		contract_sackPlayer_payoffTitle.text = localization.GetText(LocalizationKeys.Menu.pay_off_cost) + ":";
		contract_sackPlayer_cancelButton.text = localization.GetText(LocalizationKeys.Menu.cancel);
		contract_sackPlayer_confirmButton.text = localization.GetText(LocalizationKeys.Menu.confirm);
	}

	private void Update()
	{
	}
	
	public void SetSeasonWageDescriptionText(string text)
	{
		seasonWageDescriptionText.text = text;
	}

	/// <summary>
	/// Only seasonText1 and yearLeftText stay visible. yearDescText and seasonText2 are switched
	/// off on every call so the overlapping texts stay hidden.
	/// </summary>
	public void SetDefaultTextValue(int yearLeft, decimal marketValue, decimal seasonWageValue, bool retireThisSeason)
	{
		LocalizationManager localization = Singleton<LocalizationManager>.Instance;

		//Make 2 < of the text be nonActive to avoid overlap
		yearDescText.gameObject.SetActive(false);
		seasonText2.gameObject.SetActive(false);


		int yearLeftInt = yearLeft;
		string seasonLeftString;
		// Retirement overrides the count: with yearLeft 3 and retireThisSeason true, the retire
		// text is chosen and "1" is shown. Values 1 and 2 select their own keys. Every other
		// value, including 0 or negatives, uses the third key while the raw number is still shown,
		// so 5 shows "5".
		if (retireThisSeason)
		{
			seasonLeftString = LocalizationKeys.Menu.player_retire_this;
			yearLeftInt = 1;
		}
		else if (yearLeft == 1)
		{
			seasonLeftString = LocalizationKeys.Menu.contract_expire_1;
		}
		else if (yearLeft == 2)
		{
			seasonLeftString = LocalizationKeys.Menu.contract_expire_2;
		}
		else
		{
			seasonLeftString = LocalizationKeys.Menu.contract_expire_3;
		}
		
		seasonText1.text = localization.GetText(seasonLeftString);
		// The chained assignment also writes the same number into the hidden yearDescText.
		yearLeftText.text = yearDescText.text = yearLeftInt.ToString();
		
		marketValueText.text = marketValue.FormatNumberToMillions(false);
		seasonWageText.text = seasonWageValue.FormatNumberToMillions(false);
	}

	public void SetExtendContractValue(int yearLeft, decimal wageValue, decimal oneTimeBonus)
	{
		LocalizationManager localization = Singleton<LocalizationManager>.Instance;
		
		// The localized years_left text supplies the {0} slot for yearLeft. string.Format throws
		// FormatException if that text uses an index above 0 or has unbalanced braces.
		extendYearLeftText.text = string.Format(localization.GetText(LocalizationKeys.Menu.years_left), yearLeft);
		extendWageText.text = wageValue.FormatNumberToMillions(false);
		extendOneTimeBonusText.text = oneTimeBonus.FormatNumberToMillions(false);
	}

	public void SetSellAuctionValue(decimal marketValue, decimal startPrice)
	{
		sellAuctionMarketValueText.text = marketValue.FormatNumberToMillions(false);
		sellAuctionStartPriceText.text = startPrice.FormatNumberToMillions(false);
	}

	public void SetSellNowValue(decimal earnValue)
	{
		sellNowEarnText.text = earnValue.FormatNumberToMillions(false);
	}

	public void SetSackPlayerValue(decimal sackValue)
	{
		sackPlayOffText.text = sackValue.FormatNumberToMillions(false);
	}

	/// <summary>
	/// Sell now is enabled and shown only when canSell is true. The auction button is disabled but
	/// left visible, and the sack button is disabled and hidden, whatever the arguments are.
	/// </summary>
	public void SetButtonState(bool canRenew, bool canSell)
	{
		renewButton.interactable = canRenew;
		sellAtAuctionButton.interactable = false;
		sellNowButton.interactable = canSell;
		sellNowButton.gameObject.SetActive(canSell);
		
		sackButton.interactable = false;
		sackButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// These switch a panel off at once, with no hide animation, unlike HideExtendGroup.
	/// </summary>
	public void HideExtendContractGroup()
	{
		extendContractGroup.gameObject.SetActive(false);	
	}
	
	public void HideSellAuctionGroup()
	{
		sellAtAuctionGroup.gameObject.SetActive(false);	
	}
	
	public void HideSellNowGroup()
	{
		sellNowGroup.gameObject.SetActive(false);	
	}
	
	public void HideSackPlayerGroup()
	{
		sackPlayerGroup.gameObject.SetActive(false);	
	}

	/// <summary>
	/// The object is activated before the trigger is set because an Animator on an inactive
	/// GameObject does not process triggers. If the Animator is missing, GetComponent returns null
	/// and this line throws.
	/// </summary>
	private void ShowExtendGroup(RectTransform extendGroup)
	{
		extendGroup.gameObject.SetActive(true);
		extendGroup.GetComponent<Animator>().SetTrigger("show");
	}

	/// <summary>
	/// This only fires the hide trigger and nothing here deactivates the GameObject, so the panel
	/// stays active unless its animation switches it off.
	/// </summary>
	private void HideExtendGroup(RectTransform extendGroup)
	{
		extendGroup.GetComponent<Animator>().SetTrigger("hide");
	}
}
