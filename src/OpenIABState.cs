/*
 * Keeps one persistent billing object that subscribes to OpenIAB events, maps the game's SKUs to
 * Google Play SKUs, and starts the service with a key built from four serialized fragments. Start
 * calls AddEvents, Configure and StartService in that order, so the handlers exist before init
 * results arrive. Billing support triggers an inventory query, and its result refreshes the
 * shopping plane, re-awards verified owned items and consumes coin purchases. Every purchase
 * carries a DeveloperPayload value that is checked before anything is awarded. _processingPayment
 * is set when a purchase or consume starts and is cleared in the failure handlers.
 */
using OnePF;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class OpenIABState : MonoBehaviour
{
	/// <summary>
	/// Filled in the inspector. GPKey joins the four parts in A, T, U, L order, base64-decodes the
	/// result as UTF-8 and passes that text to SetEncrypted, which replaces the initial
	/// placeholder.
	/// </summary>
	[System.Serializable]
	public sealed class GooglePlay {
		public ObscuredString gpEkA;
		public ObscuredString gpEkT;
		public ObscuredString gpEkU;
		public ObscuredString gpEkL;
		
		public ObscuredString GPKey()
		{
			ObscuredString result = "Save Red Car";
			result.SetEncrypted(System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(gpEkA + gpEkT + gpEkU + gpEkL)));
			return result;
		}
	}

	public GooglePlay googlePlay;
	
	public static OpenIABState instance;

	/// <summary>
	/// The outer constants are the SKUs used across the game. The nested GooglePlay values are the
	/// store-side SKUs they are mapped to in Configure.
	/// </summary>
	public class Items {
		public class GooglePlay {
			public static ObscuredString COINS_10k		= "saveredcar.coins.10k"		;
			public static ObscuredString COINS_100k 	= "saveredcar.coins.100k"		;
			public static ObscuredString COINS_10m 		= "saveredcar.coins.10m"		;
			public static ObscuredString POWER_EXTRALIFE= "saveredcar.power.extralife"	;
		}

		public const string COINS_10k		= "coins.10k";
		public const string COINS_100k		= "coins. 100k";
		public const string COINS_10m		= "coins.10m";
		public const string POWER_EXTRALIFE	= "power.extralife"; 
	}

	public ShoppingPlane sp;

	bool _processingPayment = false;
	
	void Awake()
	{
		// Any later copy destroys itself, so instance stays the first object, and that object
		// survives scene loads.
		if(instance) {
			DestroyImmediate(gameObject);
		} else {
			DontDestroyOnLoad(gameObject);
			instance = this;

			// Falls back to a ShoppingPlane among the children when none is assigned.
			if(sp == null) {
				sp = gameObject.GetComponentInChildren<ShoppingPlane>();
			}
		}

	}

	void AddEvents()
	{
		OpenIABEventManager.billingSupportedEvent 			+= HandleBillingSupported;
		OpenIABEventManager.billingNotSupportedEvent 		+= HandleBillingNotSupported;
		OpenIABEventManager.queryInventorySucceededEvent 	+= HandleQueryInventorySucceeded;
		OpenIABEventManager.queryInventoryFailedEvent 		+= HandleQueryInventoryFailed;
		OpenIABEventManager.purchaseSucceededEvent 			+= HandlePurchaseSucceded;
		OpenIABEventManager.purchaseFailedEvent 			+= HandlePurchaseFailed;

		OpenIABEventManager.consumePurchaseSucceededEvent 	+= HandleConsumePurchaseSucceeded;
		OpenIABEventManager.consumePurchaseFailedEvent 		+= HandleConsumePurchaseFailed;
	}

	void RemoveEvents()
	{
		OpenIABEventManager.billingSupportedEvent 			-= HandleBillingSupported;
		OpenIABEventManager.billingNotSupportedEvent 		-= HandleBillingNotSupported;
		OpenIABEventManager.queryInventorySucceededEvent 	-= HandleQueryInventorySucceeded;
		OpenIABEventManager.queryInventoryFailedEvent 		-= HandleQueryInventoryFailed;
		OpenIABEventManager.purchaseSucceededEvent 			-= HandlePurchaseSucceded;
		OpenIABEventManager.purchaseFailedEvent 			-= HandlePurchaseFailed;

		OpenIABEventManager.consumePurchaseSucceededEvent 	-= HandleConsumePurchaseSucceeded;
		OpenIABEventManager.consumePurchaseFailedEvent 		-= HandleConsumePurchaseFailed;
	}
	private void Destroy()
	{
		StopService();
		RemoveEvents();
	}

	void Start()
	{
		AddEvents();
		Configure();
		StartService();
	}

	void Configure()
	{
		OpenIAB.mapSku(Items.COINS_10k, OpenIAB_Android.STORE_GOOGLE, Items.GooglePlay.COINS_10k);
		OpenIAB.mapSku(Items.COINS_100k, OpenIAB_Android.STORE_GOOGLE, Items.GooglePlay.COINS_100k);
		OpenIAB.mapSku(Items.COINS_10m, OpenIAB_Android.STORE_GOOGLE, Items.GooglePlay.COINS_10m);
		OpenIAB.mapSku(Items.POWER_EXTRALIFE, OpenIAB_Android.STORE_GOOGLE, Items.GooglePlay.POWER_EXTRALIFE);
	}

	public void StartService()
	{
		Options prefs = new Options();
		prefs.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
		prefs.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, googlePlay.GPKey());
		// googlePlay is cleared once the key has been handed over, so StartService can run only
		// once per object.
		googlePlay = null;

		OpenIAB.init(prefs);
	}

	void StopService()
	{
		OpenIAB.unbindService();
	}

	public bool IsProcessingPayment()
	{
		return _processingPayment;
	}

	public void ShowShoppingPlane(GameObject parentPlane = null)
	{
		sp.ActivateMe(parentPlane);
	}

	public void QueryInventory()
	{	
		// Uses the game's SKU names, which were mapped to store SKUs in Configure.
		string[] skus = new string[] {
			Items.POWER_EXTRALIFE,
			Items.COINS_10k,
			Items.COINS_100k,
			Items.COINS_10m
            };

		OpenIAB.queryInventory(skus);
	}

	public void PurchaseItem(string item, bool isConsumable)
	{		
		// For consumables, a new payload replaces the remembered one, so only this latest purchase
		// verifies later.
		OpenIAB.purchaseProduct(item, DeveloperPayload.generatePayload(isConsumable));

		_processingPayment = true;
	}

	/// <summary>
	/// Coin SKUs add their amount and are then consumed. The extra life only sets ownership flags
	/// and is never consumed. An unknown SKU logs a warning and returns before the toast and
	/// analytics. show is false for the extra-life re-award so that each inventory query does not
	/// toast again.
	/// </summary>
	private void AwardPurchase(Purchase purchase, bool show=true)
	{
		int nCoinsToAward = 0;
		switch(purchase.Sku) {
		case Items.COINS_10k:
			nCoinsToAward = 10000;
			break;
		case Items.COINS_100k:
			nCoinsToAward = 100000;
			break;
		case Items.COINS_10m:
			nCoinsToAward = 10000000;
			break;
		case Items.POWER_EXTRALIFE:
			ApplicationData.instance.InventoryHasExtraLife = true;			
			ShoppingItemList.instance.GetItemFromSku(Items.POWER_EXTRALIFE).isOwned = true;
			
			break;
		default:
			UnityEngine.Debug.LogWarning("Unknown SKU in AwardPurchase: " + purchase.Sku);
			return;
		}

		if(show && Toast.instance != null) {
			Toast.instance.Show(TextStrings.Billing.Purchased + ": " + ShoppingItemList.instance.GetTitleFromSku(purchase.Sku), true, 5f);
		}

		if(nCoinsToAward > 0) {
			CoinManager.instance.Add(nCoinsToAward);
			ConsumePurchase(purchase);
		}
		
		ShoppingItem item = ShoppingItemList.instance.GetItemFromSku(purchase.Sku);
		WelrinorGoogleAnalytics.instance.TrackTransactionItem(
			purchase.OrderId, item.title+" Award",purchase.AppstoreName,
			item.GetPriceValueStringForLogging(), purchase.Sku + ".award", item.tier.ToString(), item.CurrenyCode, 1);
	}

	/// <summary>
	/// Only coin SKUs go to consumeProduct and set the processing flag. The extra life falls
	/// through to analytics only, and an unknown SKU returns before logging anything.
	/// </summary>
	private void ConsumePurchase(Purchase purchase)
	{
		bool shouldConsume = false;
		switch(purchase.Sku) {
		case Items.COINS_10k:
			shouldConsume = true;
			break;
		case Items.COINS_100k:
			shouldConsume = true;
			break;
		case Items.COINS_10m:
			shouldConsume = true;
			break;
		case Items.POWER_EXTRALIFE:
			shouldConsume = false;
			break;
		default:
			UnityEngine.Debug.LogWarning("Unknown SKU in ConsumePurchase: " + purchase.Sku);
			return;
		}
		
		if (shouldConsume) {
			OpenIAB.consumeProduct(purchase);
			_processingPayment = true;
		}
		ShoppingItem item = ShoppingItemList.instance.GetItemFromSku(purchase.Sku);
		WelrinorGoogleAnalytics.instance.TrackTransactionItem(
			purchase.OrderId, item.title+" Consuming",purchase.AppstoreName,
			item.GetPriceValueStringForLogging(), purchase.Sku + ".consuming", item.tier.ToString(), item.CurrenyCode, 1);
	}

	void HandleBillingSupported ()
	{
		// Marks billing as available for the shopping plane, then queries the inventory straight
		// away.
		ApplicationData.Billing.isBillingSupported = true;
		QueryInventory();
	}

	void HandleBillingNotSupported (string error)
	{
	}

	private void HandleQueryInventorySucceeded (OnePF.Inventory inventory)
	{
		if(sp != null) {
			sp.SetInventory(inventory);
		} else {
			UnityEngine.Debug.LogWarning ("HandleQueryInventorySucceeded: Shopping plane inventory is null");
		}

		// The extra life is re-awarded quietly on every query whenever its payload verifies, which
		// restores its ownership flags.
		Purchase purchase = inventory.GetPurchase(Items.POWER_EXTRALIFE);

		if(purchase != null && DeveloperPayload.verifyPayload(purchase)) {
			AwardPurchase(purchase, false);
		}
		
		// A coin purchase still in the inventory is awarded when verified, and that award also
		// consumes it. Otherwise it is consumed without adding any coins, which removes it from
		// the inventory either way.
		purchase = inventory.GetPurchase(Items.COINS_10k);
		if(purchase != null) {
			if(DeveloperPayload.verifyPayload(purchase)) {
				AwardPurchase(purchase);
			} else {
				ConsumePurchase(purchase);
			}
		}
		
		purchase = inventory.GetPurchase(Items.COINS_100k);
		if(purchase != null) {
			if(DeveloperPayload.verifyPayload(purchase)) {
				AwardPurchase(purchase);
			} else {
				ConsumePurchase(purchase);
			}
		}		
		
		purchase = inventory.GetPurchase(Items.COINS_10m);
		if(purchase != null) {
			if(DeveloperPayload.verifyPayload(purchase)) {
				AwardPurchase(purchase);
			} else {
				ConsumePurchase(purchase);
			}
		}				
	}

	void HandleQueryInventoryFailed (string error)
	{
		UnityEngine.Debug.LogWarning ("Query inventory failed: " + error);
	}

	void HandlePurchaseSucceded (OnePF.Purchase purchase)
	{
		// Rejects payloads that do not match. Nothing is awarded in this handler; the inventory
		// query at the end finds the new purchase and awards it.
		if (!DeveloperPayload.verifyPayload(purchase)) {
			//not my purchase
			UnityEngine.Debug.LogWarning ("Purchase is not verified:" + purchase.Sku);
			return;
		}

		
		ShoppingItem item = ShoppingItemList.instance.GetItemFromSku(purchase.Sku);
		// Item tiers are 1, 5, 100 and 3, taken from the catalog, and the tier is what gets
		// recorded for the purchase.
		LocalAnalytics.instance.getEvent(LocalAnalytics.ProfilerEventType.ITEMS_PURCHASED).Add(item.tier);

		
		bool isTest=false,isFakePurchase=false;
		// Only on Android: an order id without the checked substring is logged, reported and
		// tagged fake, and one containing the other substring is tagged test. Either tag logs a
		// price of 0 and adds a suffix to the name and SKU.
		if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android) {
			if(!purchase.OrderId.Contains("8.")) {
				UnityEngine.Debug.LogError("Potential Fake Purchase, sending info..");

				WelrinorGoogleAnalytics.instance.TrackEvent("Security", "FakePurchase", purchase.OrderId);
				isFakePurchase = true;
			}

			if(purchase.OrderId.Contains(".y-")) {
				isTest=true;
			}
		}

		string itemNameExt = item.title + (isTest ? " Test" : string.Empty) + (isFakePurchase ? " Fake" : string.Empty);
		WelrinorGoogleAnalytics.instance.TrackTransactionItem(
			purchase.OrderId, itemNameExt ,purchase.AppstoreName,
			isTest || isFakePurchase ? "0" : item.GetPriceValueStringForLogging(),
				purchase.Sku + (isTest ? ".test" : string.Empty) + (isFakePurchase ? ".fake" : string.Empty),
			item.tier.ToString(), item.CurrenyCode, 1);

		// The award happens through this query; HandleQueryInventorySucceeded picks up the
		// purchase and awards it.
		QueryInventory();
	}
	
	void HandlePurchaseFailed (int errorCode, string error)
	{
		UnityEngine.Debug.LogError ("Purchase failed: [" + errorCode+ "]" + error);

		// Clears the processing flag that PurchaseItem set.
		_processingPayment = false;
	}
	
	void HandleConsumePurchaseSucceeded (Purchase purchase)
	{
		ShoppingItem item = ShoppingItemList.instance.GetItemFromSku (purchase.Sku);
		// Logs analytics with a price of 0 only. The coins were added before the consume was
		// requested.
		WelrinorGoogleAnalytics.instance.TrackItem(purchase.OrderId, item.title + " Consume", "0", 1, purchase.Sku + ".consume", item.tier.ToString() , item.CurrenyCode);
	}
	
	void HandleConsumePurchaseFailed (string error)
	{
		UnityEngine.Debug.LogError ("Consume purchase failed: " + error);

		// Clears the processing flag that ConsumePurchase set.
		_processingPayment = false;
	}
}
