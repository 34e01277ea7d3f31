/*
 * Creates and checks purchase payloads. Consumables get a fresh random base64 GUID that is kept in
 * memory, and non-consumables share one fixed constant.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using OnePF;

public class DeveloperPayload {
	static ObscuredString recentPayload = null;
	static ObscuredString DEFAULT
	{ 
		get{
			return "Hello1SaveRedCar3YouAre23Ev!l4";
		}
	}

	public static ObscuredString generatePayload(bool isConsumable)
	{
		ObscuredString payload = DEFAULT;
		if(isConsumable) {
			payload = Convert.ToBase64String(Guid.NewGuid().ToByteArray());

			recentPayload = payload;
		}
		
		return payload;
	}

	public static ObscuredBool verifyPayload(Purchase purchase)
	{
		return verifyPayload(purchase.DeveloperPayload, ShoppingItemList.instance.GetItemFromSku(purchase.Sku).isConsumable);
	}

	static ObscuredBool verifyPayload(string payload, bool isConsumable)
	{
		if (isConsumable) {
				// Only the payload from the latest consumable purchase in this run matches, and
				// recentPayload starts out null.
				return recentPayload == payload;
		}

		return (payload == DEFAULT);
	}
}
