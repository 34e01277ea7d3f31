/*
 * Holds one shop entry: fixed catalog data set at construction, plus store price, currency,
 * numeric price and ownership refreshed from an OpenIAB inventory.
 */
using System.Collections.Generic;
using System.Linq;
using OnePF;
using UnityEngine;

public class ShoppingItem
{
	public readonly string sku;
	public readonly string title;
	public readonly string description;
	public readonly Texture2D icon;
	public readonly int tier;
	
	/// <summary>
	/// Defaults to consumable. Only the full constructor changes it, so the parameterless one keeps
	/// true.
	/// </summary>
	bool _isConsumable = true;
	string _defaultPrice;
	string _price;
	public bool isOwned;

	public string		CurrenyCode{ get; private set;}
	public float?		PriceValue{ get; private set;}
	public bool			isConsumable{ get { return _isConsumable; } }

	public ShoppingItem()
	{
	}
	public ShoppingItem(string sku, string title, Texture2D icon = null, string defaultPrice = "", string description = "", int tier = 0, bool consumable = true)
	{
		this.sku = sku;
		this.title = title;
		this.description = description;
		this.icon = icon;
		_defaultPrice = defaultPrice;
		_price = "";
		isOwned = false;
		this.tier = tier;
		CurrenyCode = null;
		_isConsumable= consumable;
	}

	public void UpdateItemFromInventory(Inventory inventory)
	{
		if(inventory == null) return;
		
		List<SkuDetails> details = inventory.GetAllAvailableSkus();
		
		if (details != null) {
			// Store data replaces the price and currency only when the SKU is listed with a
			// non-empty price. PriceValue changes only when that text parses as a float; otherwise
			// the earlier value stays.
			SkuDetails detail = details.FirstOrDefault(si => (si.Sku == sku));
			
			if (detail != null && !string.IsNullOrEmpty(detail.Price)) {
				_price = detail.Price;
				CurrenyCode = detail.CurrencyCode;
				float priceValue;
				if(float.TryParse(detail.PriceValue, out priceValue)) {
					PriceValue = priceValue;
				}
			}
		}

		// Ownership is refreshed even when no SKU details came back.
		isOwned = inventory.HasPurchase(sku);
	}

	public string GetPriceDisplayString()
	{
		return !string.IsNullOrEmpty(_price) ? _price : _defaultPrice;
	}

	/// <summary>
	/// Returns the parsed store value when there is one. Otherwise it passes the display string,
	/// store or default price, through Utility.getCurrencyString.
	/// </summary>
	public string GetPriceValueStringForLogging()
	{
		if(PriceValue.HasValue) {
			return PriceValue.Value.ToString();
		}
		return Utility.getCurrencyString(GetPriceDisplayString());
	}
		
	public bool IsItemOwned()
	{
		return isOwned;
	}
}
