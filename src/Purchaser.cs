/*
 * Wraps Unity IAP as a scene-surviving singleton that sells every SKU as a consumable and hands
 * each completed purchase to the game server. Start initializes the store once, and OnInitialized
 * caches the controller and extension provider in statics that every other call depends on.
 * MakePurchase validates the SKU, stores one completion callback and starts the purchase. The
 * store answers later through ProcessPurchase or OnPurchaseFailed. ProcessPurchase parses the
 * Android receipt, writes the transaction to disk, sends it to NetworkController and deletes the
 * record only when the server confirms it. If the SKU or the receipt is rejected, the result is
 * Pending, so the store delivers the purchase again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
// Receipt Vaidation
// NOTE:
/**
 * Purchasing iAP processing for new products and restore purchase
 * https://developer.apple.com/documentation/storekit/in-app_purchase_processing/consuming
 **/
public class Purchaser : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// Pairs the store's event args with the order parsed from its receipt, so both can wait in
	/// pendingPurchaseOrderQueue as one item.
	/// </summary>
	public class PendingPurchaseOrder {
		public PurchaseEventArgs args;
		public AndroidPurchaseOrder purchaseOrder;
		
		public PendingPurchaseOrder(PurchaseEventArgs args, AndroidPurchaseOrder purchaseOrder) {
			this.args = args;
			this.purchaseOrder = purchaseOrder;
		}
	}
	
	/// <summary>
	/// The last instance to run Awake wins; it is cleared on destroy, so callers must handle null.
	/// </summary>
	public static Purchaser Instance;
	
	// Cached Unity IAP objects
	private static IStoreController m_StoreController;
	/// <summary>
	/// Static so they outlive any one Purchaser; IsInitialized needs both to be non-null, and Start
	/// skips initialization when the controller already exists.
	/// </summary>
	private static IExtensionProvider m_StoreExtensionProvider;
	
	// Product Ids
	public List<string> SKUs;
	
	// Debug - JUST in case が再発するため、log収集予定。
	private List<PurchaseEventArgs> debugProcessPurchaseCalled = new List<PurchaseEventArgs>();
	/// <summary>
	/// A non-null currentPendingPurchaseOrder marks an order in progress;
	/// EnqueuePendingPurchaseOrder only starts the next one when it is null.
	/// </summary>
	private Queue<PendingPurchaseOrder> pendingPurchaseOrderQueue = new Queue<PendingPurchaseOrder>();
	
	// Callback events
	public Action<bool, JObject> OnPurchaseComplete;

	// Phone is busy for purchase
	private bool IsBusy;
	private PendingPurchaseOrder currentPendingPurchaseOrder;
	private Coroutine pendingPurchaseOrderCoroutine;

	#region Unity Methods
	private void Awake()
	{
		Instance = this;
		// Keeps this object alive across scene loads, because the store keeps calling back to the
		// listener passed to UnityPurchasing.Initialize.
		DontDestroyOnLoad(this);
	}

	private void OnDestroy()
	{
		Instance = null;
	}

	// NOTE:
	// placed here to disable Hot Restart from rebuilding m_StoreController with the new product id list
	// to test some cases
	private void DisposePendingPurchases() {}

	private void Start()
	{
		if (m_StoreController == null)
		{
			InitializePurchasing();
		}
	}
	#endregion

	public void InitializePurchasing()
	{
		if (IsInitialized())
		{
			return;
		}

		// Every SKU is registered as Consumable, so the store keeps no ownership record and each
		// purchase has to be finished through ProcessPurchase.
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		foreach (var sku in SKUs)
		{
			builder.AddProduct(sku, ProductType.Consumable);
		}
		
		// Asynchronous: the result arrives in OnInitialized or OnInitializeFailed. IsValid and
		// GetPriceString read m_StoreController directly, so they need that success first.
		UnityPurchasing.Initialize(this, builder);
	}

	private bool IsInitialized()
	{

		return (m_StoreController != null && m_StoreExtensionProvider != null);
	}
	
	public void LogAllProducts()
	{
		var productCounter = 1;
		var products = m_StoreController.products;
		foreach (var item in products.all) 
		{
			Debug.Log("Purchaser: product number " + productCounter + ": " + item.definition.id);
			productCounter++;
		}
	}

	public bool IsValid(string sku)
	{
		// All three checks must pass. For example, a SKU listed in SKUs that the store did not
		// return fails the WithID check.
		return !string.IsNullOrEmpty(sku) && SKUs.Contains(sku) && m_StoreController.products.WithID(sku) != null;
	}

	public void MakePurchase(string sku, Action<bool, JObject> onComplete)
	{
		var canMakePurchase = IsValid(sku);

		if (!canMakePurchase)
		{
			Debug.LogError("Purchaser: SKU is not valid, cannot make purchase, SKU: " + sku);

			return;
		}

		// Only one callback slot exists, so a second MakePurchase replaces the first callback.
		// IsBusy is cleared in the server callback inside ProcessPurchase or in OnPurchaseFailed.
		IsBusy = true;
		OnPurchaseComplete = onComplete;
		BuyProductID(sku);
	}

	private void BuyProductID(string productId)
	{
		Debug.Log("Purchaser: BuyProductID() is called. SKU(productId) is " + productId);
		
		// If Purchasing has been initialized ...
		if (IsInitialized())
		{
			// ... look up the Product reference with the general product identifier and the Purchasing 
			// system's products collection.
			Product product = m_StoreController.products.WithID(productId);

			// If the look up found a product for this device's store and that product is ready to be sold ... 
			if (product != null && product.availableToPurchase)
			{
				Debug.Log(string.Format("Purchaser: Purchasing product asychronously: '{0}' by calling m_StoreController.InitiatePurchase(product)", product.definition.id));
				
				// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
				// asynchronously.
				m_StoreController.InitiatePurchase(product);
			}
			// Otherwise ...
			else
			{
				// ... report the product look-up failure situation  
				Debug.LogError("Purchaser: BuyProductID() FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		} 
		// Otherwise ...
		else
		{
			// ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
			// retrying initiailization.
			Debug.LogError("Purchaser: BuyProductID() FAIL. Not initialized yet.");
		}
	}
	
	public string GetPriceString(string sku)
	{
		// Returns the store's localized price text, or "N/A" when the product or its metadata is
		// missing.
		var product = m_StoreController.products.WithID(sku);
		if (product == null || product.metadata == null)
		{
			return "N/A";
		}
		
		return product.metadata.localizedPriceString;
	}

	public void RestorePurchases()
	{
		// If Purchasing has not yet been set up ...
		if (!IsInitialized())
		{
			// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}

		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
		    Application.platform == RuntimePlatform.OSXPlayer)
		{
			// ... begin restoring purchases
			Debug.Log("RestorePurchases started ...");

			// Fetch the Apple store-specific subsystem.
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions((result) => {
				// Each restored item reaches ProcessPurchase with no caller callback waiting, so
				// its server result goes to UserManager.UpdateInAppItemsAmount instead.
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		}
		// Otherwise ...
		else
		{
			// We are not running on an Apple device. No work is necessary to restore purchases.
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}		
	}

	#region IStoreListener methods
	/// <summary>
	/// These two assignments make IsInitialized true. Until then, purchases and restores are
	/// refused.
	/// </summary>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log("Purchaser: OnInitialized() successful!");

		// Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;
		// Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;
	}

	/// <summary>
	/// Only logs. The controller stays null, so a later InitializePurchasing call will try again.
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.LogError("Purchaser: OnInitializeFailed() InitializationFailureReason:" + error);
	}
	
	private bool TryCreateFakeAndroidPurchaseOrder(PurchaseEventArgs args, out AndroidPurchaseOrder purchaseOrder)
	{
		purchaseOrder = new AndroidPurchaseOrder()
		{
			orderId = "GPA.3382-5081-7074-68552",
			productId = "com.dalvavo.crickettycoon.token.14",
			packageName = "com.DalvaVo.CricketTycoon",
			purchaseTime = 1531898327489L,
			purchaseState = 0, // Google Play: 0 = purchased
			developerPayload = "{\"developerPayload\":\"\",\"is_free_trial\":false,\"has_introductory_price_trial\":false}",
			purchaseToken = "PURCHASE_TOKEN_PLACEHOLDER",
		};
		
		return true;
	}

	/// <summary>
	/// The receipt is three layers of JSON: a top-level object whose "Payload" string holds an
	/// object whose "json" string is the order itself. Any missing layer returns false. On the last
	/// failure the out value can be a non-null but invalid order, so callers must check the return
	/// value, not purchaseOrder.
	/// </summary>
	private bool TryCreateAndroidPurchaseOrder(PurchaseEventArgs args, out AndroidPurchaseOrder purchaseOrder)
	{
		purchaseOrder = null;
		
		// NOTE: 2018-07-17
		// For android purchase, the purchase order is inside the json Payload inside a receipt
		Debug.Log("Purchaser: receipt data is " + args.purchasedProduct.receipt);
		// Expects a flat object of string values; the order fields are read only from the nested
		// strings below.
		var receiptData = JsonConvert.DeserializeObject<Dictionary<string, string>>(args.purchasedProduct.receipt);
		if (receiptData == null || receiptData.Count == 0) {
			Debug.LogWarning("Purchaser: receipt is null or empty, unable to create AndroidPurchaseOrder.");
			return false;
		}
		
		// NOTE: 2018-07-17
		// receiptData has 3 keys, but payload is in nested json format.
		// To get PurchaseOrder data, we need to access data inside Payload, which is based on IAP level now.
		string payload;
		bool success = receiptData.TryGetValue("Payload", out payload);
		if (!success) {
			Debug.LogWarning("Purchaser: cannot find Payload data inside a receipt, unable to create AndroidPurchaseOrder.");
			return false;
		}

		Debug.Log("Purchaser: payload data is " + payload);
		// A second deserialization, because Payload arrives as a JSON string, not as a nested
		// object.
		var payloadData = JsonConvert.DeserializeObject<Dictionary<string, string>>(payload);
		if (payloadData == null || payloadData.Count == 0) {
			Debug.LogWarning("Purchaser: jasonData of Payload inside a receipt is null or empty, unable to create AndroidPurchaseOrder.");
			return false;
		}
		
		string jsonData;
		success = payloadData.TryGetValue("json", out jsonData);
		if (!success) {
			Debug.LogWarning("Purchaser: cannot find purchaseOrder data inside Payload, unable to create AndroidPurchaseOrder.");
			return false;
		}
		
		// The "json" string is mapped straight onto AndroidPurchaseOrder fields.
		purchaseOrder = JsonConvert.DeserializeObject<AndroidPurchaseOrder>(jsonData);
		if (purchaseOrder == null || !purchaseOrder.IsValid) {
			Debug.LogWarning("Purchaser: purchaseOrder is null or invalid, unable to create AndroidPurchaseOrder.");
			if (purchaseOrder != null) {
				purchaseOrder.LogData();
			}
			
			return false;
		}
		
		Debug.Log("Purchaser: successfully process AndroidPurchaseOrder.");
		purchaseOrder.LogData();
		
		return true;
	}

	private bool TryCreateIOSPurchaseOrder(PurchaseEventArgs args, out int fakeResult)
	{
		fakeResult = 0;
		LogPurchaseEventArgs(args);
		
		return true;
	}
	
	private void EnqueuePendingPurchaseOrder(PurchaseEventArgs args, AndroidPurchaseOrder purchaseOrder)
	{
		// Adding to the queue only starts processing when nothing is current, so items are handled
		// strictly one at a time in arrival order.
		var pendingPurchase = new PendingPurchaseOrder(args, purchaseOrder);
		pendingPurchaseOrderQueue.Enqueue(pendingPurchase);
		
		if (currentPendingPurchaseOrder == null) {
			StartProcessNextPendingPurchaseOrder();
		}
	}
	
	public void LogProcessPurchaseCalled()
	{
		// Lists every args recorded by ProcessPurchase since startup; entries are only ever added.
		Debug.Log("Purchaser: total IAP ProcessPurchase called is " + debugProcessPurchaseCalled.Count);
		for (int i = 0; i< debugProcessPurchaseCalled.Count; i++)
		{
			Debug.Log("Purchaser: IAP purchase index: " +  i + " ============================");
			LogPurchaseEventArgs(debugProcessPurchaseCalled[i]);
			Debug.Log("====================================================================");
		}
	}
	
	private void LogPurchaseEventArgs(PurchaseEventArgs args)
	{
		var product = args.purchasedProduct;
		var definition = product.definition;
		var metadata = product.metadata;
		
		// Built into one string, so each purchase appears as a single log entry, including the
		// full receipt.
		var definitionStr = "[definition(ProductDefinition)]:\n{" + 
			"\n[id(string)]: " + definition.id + ",\n" +
			"[enabled(bool)]: " + definition.enabled + ",\n" +
			"[storeSpecificId(string)]: " + definition.storeSpecificId + ",\n" +
			"[type(ProductType)]: " + definition.type + "\n}\n";
		
		var metadataStr = "[metadata(ProductMetadata)]:\n{" + 
			"\n[isoCurrencyCode(string)]: " + metadata.isoCurrencyCode + ",\n" +
			"[localizedDescription(string)]: " + metadata.localizedDescription+ ",\n" +
			"[localizedPrice(decimal)]: " + metadata.localizedPrice + ",\n" + 
			"[localizedPriceString(string)]: " + metadata.localizedPriceString + ",\n" +
			"[localizedTitle(string)]" + metadata.localizedTitle + "\n}\n";
		
		var contentsString = "[purchasedProduct(Product)]:\n{" 
			+ "\n[availableToPurchase(bool)]: " + product.availableToPurchase + ",\n"
			+ "[hasReceipt(bool)]: " + product.hasReceipt + ",\n"
			+ "[transactionID(string)]: " + product.transactionID + ",\n"
			+ "[receipt(string)]: " + product.receipt + ",\n"
			+ definitionStr + ",\n"
			+ metadataStr
			+ "\n}";
		
		Debug.Log(contentsString);
	}
	
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		var purchaseId = args.purchasedProduct.definition.id;

		Debug.Log("Purchaser: entering ProcessPurchase(args). At this point the receipt has been received from UnityIAP. Id: " + purchaseId);

		// Recorded before any check, so rejected deliveries show up in the dump too.
		debugProcessPurchaseCalled.Add(args);

		// IsValid also requires the id to still be in SKUs, so removing a SKU from that list
		// leaves its earlier purchases Pending.
		var valid = IsValid(purchaseId);
		if (!valid)
		{
			Debug.LogError("Purchaser: sku inside ProcessPurchase() is not valid! Transaction will be in a PENDING state for the next time that app is restarted or opened. And will always happen until it is resolved. Id: " + purchaseId);

			return PurchaseProcessingResult.Pending;
		}

		// Cases
		// Receipt has been received from IAP. At this point it is assumed the payment has been charged against the store's account and we can proceed with providing the content paid for.
		
		// We have fail for Android so far
		AndroidPurchaseOrder purchaseOrder = null;
		bool orderCreated = false;
		
		// android version
		orderCreated = TryCreateAndroidPurchaseOrder(args, out purchaseOrder);

		if (!orderCreated)
		{
			Debug.LogError("Purchaser: THIS IS CRITICAL, fail to create PurchaserOrder using a PurchaseEventArgs, transaction will be in a PENDING state for the next time that app is restarted or opened. And will always happen until it is resolved. Id: " + purchaseId);
			return PurchaseProcessingResult.Pending;
		}

		// The transaction is saved to disk before the network call, so if the request fails or the
		// app closes, the local record remains. It is removed only on server success.
		int amount = IAPSaveHelper.GetTokenAmountUsingSKU(purchaseId);
		IAPSaveHelper.AddTransaction(Singleton<UserManager>.Instance.UserData.ID, args.purchasedProduct.transactionID, amount, purchaseOrder);
		IAPSaveHelper.SaveChangesToDisk();

		// Runs after this method has already returned, so the store has finished the transaction
		// before the server answers.
		NetworkController.Instance.PurchaseToken(purchaseOrder, (bool success, JObject data) =>
		{
			Debug.Log(data);

			if (success)
			{
				IAPSaveHelper.RemoveTransaction(args.purchasedProduct.transactionID);
				IAPSaveHelper.SaveChangesToDisk();
			}

			// Cleared whether or not the server accepted the purchase.
			IsBusy = false;

			// A waiting MakePurchase callback gets the result and is cleared so it fires once.
			// With no caller, as for restored or re-delivered purchases, the data goes to
			// UserManager directly.
			if (OnPurchaseComplete != null)
			{
				OnPurchaseComplete(success, data);
				OnPurchaseComplete = null;
			} 
			else
			{
				Singleton<UserManager>.Instance.UpdateInAppItemsAmount(data, false);
			}
		});

		// Complete tells the store not to deliver this purchase again; from here the disk record
		// is the only trace if the server call fails.
		return PurchaseProcessingResult.Complete;
	}

	private void StartProcessNextPendingPurchaseOrder()
	{
		if (pendingPurchaseOrderQueue.Count == 0) {
			Debug.LogError("Purchaser: pendingPurchaseOrderQueue is empty, cannot StartProcessNextPendingPurchaseOrder().");
			return;
		}
		
		// Refuses to replace an order in progress or one with a running coroutine.
		if (currentPendingPurchaseOrder != null || pendingPurchaseOrderCoroutine != null) {
			Debug.LogError("Purchaser: currentPendingPurchaseOrder or pendingPurchaseOrderCoroutine is not null, cannot StartProcessNextPendingPurchaseOrder()");
			return;
		}
		
		currentPendingPurchaseOrder = pendingPurchaseOrderQueue.Dequeue();
	}

	private IEnumerator VerifyPurchaseOrderWithBackend(AndroidPurchaseOrder purchaseOrder) {
		yield return null;
	}
	#endregion
	
	/// <summary>
	/// Clears IsBusy and reports failure with null data, so callbacks must accept a null JObject.
	/// </summary>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log(string.Format("Purcahser: OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		
		IsBusy = false;

		if (OnPurchaseComplete == null)
		{
			return;
		}

		Debug.Log("Purchaser: OnPurchaseComplete callback available and it is going to be invoked.");
	
		OnPurchaseComplete(false, null);
	}

}
