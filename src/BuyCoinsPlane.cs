using UnityEngine;

// Tells the player how many coins are needed, with a button to the shop.
public class BuyCoinsPlane : LayoverPlane {

	protected class ShopButtonSize {
		public const float Width = 250f;
		public const float Height = 80f;
	}

	public void Show(int coins) {
		heading = TextStrings.Billing.Coins;
		subHeading = Utility.getNumberString(coins, false);
		gameObject.SetActive(true);
	}

	// The shop brings this plane back when it closes.
	public void ShowShop() {
		gameObject.SetActive(false);
		OpenIABState.instance.ShowShoppingPlane(gameObject);
	}

	void OnGUI() {
		OnGUIStart();
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if(GUILayout.Button(TextStrings.Billing.Inventory, GUILayout.Width(ShopButtonSize.Width * width), GUILayout.Height(ShopButtonSize.Height * height))) {
			ShowShop();
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		OnGuiEnd();
	}
}
