/*
 * Holds the persistent four-item shop catalog. It is built lazily on first access and rebuilt on
 * language change so the titles pick up new localized text. Lookups scan the list by the game's
 * SKU.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShoppingItemList : MonoBehaviour
{	
	public Texture2D coinImage;
	public Texture2D extralifeImage;

	public static ShoppingItemList instance;

	List<ShoppingItem> shoppingItemList;
	
	void Awake()
	{
		// A duplicate destroys itself, so only the first list subscribes to language changes.
		if(instance) {
			DestroyImmediate(gameObject);
		} else {
			DontDestroyOnLoad(gameObject);
			instance = this;

			if(LanguageManager.HasInstance) {
				LanguageManager.Instance.OnChangeLanguage += HandleOnChangeLanguage;
			}
		}
	}

	void OnDestroy()
	{
		if(LanguageManager.HasInstance) {
			LanguageManager.Instance.OnChangeLanguage -= HandleOnChangeLanguage;
		}
	}

	void HandleOnChangeLanguage (LanguageManager thisLanguage)
	{
		// A forced rebuild replaces every ShoppingItem, so store prices and ownership fall back to
		// defaults until the next SetInventory.
		Initialize(true);
	}

	public List<ShoppingItem> SHOPPING_ITEM_LIST {
		get {
			Initialize();

			return shoppingItemList;
		}
	}

	public ShoppingItem GetItemFromSku(string sku)
	{
		// Linear scan that returns the first match, or null for an unknown SKU; GetTitleFromSku
		// turns null into an empty string.
		foreach (ShoppingItem item in SHOPPING_ITEM_LIST) {
			if(item.sku == sku) {
				return item;
			}
		}

		return null;
	}

	public string GetTitleFromSku(string sku)
	{
		ShoppingItem item = GetItemFromSku(sku);
		return item != null ? item.title : string.Empty;
	}
	void Initialize(bool forceInit=false)
	{
		if(shoppingItemList == null || forceInit) {
			// This order is the display order in the shop. The extra life is the only
			// non-consumable, and these default prices show until store prices arrive.
			shoppingItemList = new List<ShoppingItem>() {
				new ShoppingItem(
				OpenIABState.Items.POWER_EXTRALIFE, 
				TextStrings.Billing.ExtralifeForever,
				extralifeImage,
				"02.99$",
				
				"",
				3,
				false
				),
				new ShoppingItem(
					OpenIABState.Items.COINS_10k,
					"10K "+ TextStrings.Billing.Coins,
					coinImage,
					"00.99$", 
					"",
					1
					),
				new ShoppingItem(
					OpenIABState.Items.COINS_100k,
					"100K "+ TextStrings.Billing.Coins,
					coinImage,
					"04.99$",
					
					"",
					5
					),
				new ShoppingItem(
					OpenIABState.Items.COINS_10m,
					"10M "+ TextStrings.Billing.Coins,
					coinImage,
					"099.99$",
					
					"",
					100
					)
				
				
			};
		}
	}
}
