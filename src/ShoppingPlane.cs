/*
 * Draws the shop as an immediate-mode GUI list, one row per catalog item with an icon, title,
 * optional description and price button. ActivateMe enables the object and queries the inventory,
 * and SetInventory then refreshes every item from the result. A buy click starts a purchase and
 * disables every buy button until Update sees a one-second delay pass. Layout values are base
 * units multiplied by the width and height scales of the base plane.
 */
using UnityEngine;

public class ShoppingPlane : LayoverPlane
{	
	public EasyButton	restoreButton;

	Vector2 scrollPosition;
	
	/// <summary>
	/// Base layout units; OnGUI multiplies horizontal ones by width and vertical ones by height.
	/// </summary>
	float heightOfBground = 160f;
	float marginTop = 40f;
	float marginTopText = 35f;
	float marginBottom = 20f;
	float marginDescriptionTop = 30f;
	float widthOfPic = 100f;
	float heightOfPic = 100;
	float marginLeftImage = 30f;
	float marginLeftText = 10f;
	float marginLeftRightButton = 30f;
	/// <summary>
	/// clickEnabled and clickEnableTime form one debounce shared by all rows. A click clears the
	/// flag and sets the time one second ahead.
	/// </summary>
	bool clickEnabled = true;
	float clickEnableTime;
	private const float ClickPressDelay = 1.0f;
	protected class BuyButtonSize
	{
		public const float Width =  150.0f;
		public const float Height = 60.0f;
	}
	
	public void SetInventory(OnePF.Inventory inventory)
	{
		// Reading SHOPPING_ITEM_LIST builds the catalog if needed, so the inventory is applied
		// even before the shop has been drawn.
		ShoppingItemList.instance.SHOPPING_ITEM_LIST.ForEach(item => {
			item.UpdateItemFromInventory(inventory);
		});
	}

	public void RestoreTransactions()
	{
	}

	public void RestoreTransactionsFinished()
	{
	}

	public void ActivateMe(GameObject parentPlane)
	{
		this.parentPlane = parentPlane;
		gameObject.SetActive(true);

		// Without billing support only a notice subheading is set, no query is made, and every
		// row's button is drawn disabled.
		if(!ApplicationData.Billing.isBillingSupported) {
			subHeading = TextStrings.Billing.BillingNotSupported;
		} else {
			OpenIABState.instance.QueryInventory();
		}

	}
	
	void OnEnable()
	{
		base.OnEnable();
		heading = TextStrings.Billing.Inventory;
		subHeading = " ";
	}

	void OnDisable()
	{
		base.OnDisable();
	}
	
	void Start()
	{
		
		//disable this plane on start, since OnEnable sets heading
		gameObject.SetActive(false);
		// Seeds the debounce time so the comparison in Update has a real-time baseline.
		clickEnableTime = Time.realtimeSinceStartup;

		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor) {
			restoreButton.enable=true;
		}
		
	}
	
	void OnGUI()
	{
		OnGUIStart();
			
		if(ShoppingItemList.instance.SHOPPING_ITEM_LIST != null) {
			scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUI.skin.GetStyle("scrollview"));
			foreach(ShoppingItem item in ShoppingItemList.instance.SHOPPING_ITEM_LIST) {
				GUILayout.BeginHorizontal(GUI.skin.GetStyle("shoppingItemWindow"), new GUILayoutOption[] { GUILayout.Height(heightOfBground * height) });
				GUILayout.Space(marginLeftImage * width);
				GUILayout.BeginVertical();
				// Half of the leftover row height goes above the icon and half below, which
				// centres it; (160 − 100) × 0.5 gives 30 units on each side.
				GUILayout.Space(0.5f*(heightOfBground - heightOfPic) * height);
				GUILayout.Box(item.icon, GUI.skin.GetStyle("boxImage"), new GUILayoutOption[] {GUILayout.Width(widthOfPic * width), GUILayout.Height(heightOfPic * height)});
				GUILayout.Space(0.5f * (heightOfBground - heightOfPic) * height);
				GUILayout.FlexibleSpace();
				GUILayout.EndVertical();
				
				GUILayout.BeginVertical();
				if(!string.IsNullOrEmpty(item.description)) {
					GUILayout.Space(marginDescriptionTop * height);
					GUILayout.Label(item.title, GUI.skin.GetStyle("subHeadingMiddleLeft"));
					GUILayout.FlexibleSpace();
					GUILayout.Label(item.description, GUI.skin.GetStyle("label"));
					GUILayout.Space(marginDescriptionTop * height);
				} else {
					GUILayout.Space(marginTopText * height);
					GUILayout.Label(item.title, GUI.skin.GetStyle("subHeadingMiddleLeft"));
					GUILayout.FlexibleSpace();
					GUILayout.Space(marginBottom * height);
				}
				
				
				GUILayout.EndVertical();
				
				GUILayout.FlexibleSpace();
				
				GUILayout.BeginVertical();
				GUILayout.Space(marginTop * height);
				
				// An active buy button needs a price, an unowned item, no pending debounce and
				// billing support. If any of these fails, the row draws the disabled style
				// instead.
				if(!string.IsNullOrEmpty(item.GetPriceDisplayString()) && !item.IsItemOwned() && clickEnabled && ApplicationData.Billing.isBillingSupported) {
					if(GUILayout.Button(new GUIContent(item.GetPriceDisplayString()), GUI.skin.GetStyle("textButton"),
					                        new GUILayoutOption[] { GUILayout.Width(BuyButtonSize.Width * width), GUILayout.Height(BuyButtonSize.Height * height) })
						) {
						
						OpenIABState.instance.PurchaseItem(item.sku, item.isConsumable);

						clickEnabled = false;
						clickEnableTime = Time.realtimeSinceStartup + ClickPressDelay;
						WelrinorGoogleAnalytics.instance.TrackEvent("Revenue", "Shop", item.sku);
						LocalAnalytics.instance.getEvent(LocalAnalytics.ProfilerEventType.BUY_ITEM_BUTTON_PRESSED).Increment();
					}
				} else {
					if(GUILayout.Button(new GUIContent(item.GetPriceDisplayString()), GUI.skin.GetStyle("textButtonDisabled"),
					                    new GUILayoutOption[] { GUILayout.Width(BuyButtonSize.Width*width), GUILayout.Height(BuyButtonSize.Height*height) })) {
						
						// A press on the disabled button shows the already-purchased toast,
						// whichever condition disabled it.
						Toast.instance.Show(TextStrings.Billing.AlreadyPurchased+" "+item.title,true,5f);
					}
				}
				
				GUILayout.Space(marginTop * height);
				GUILayout.EndVertical();
				
				GUILayout.Space(marginLeftRightButton * width);
				GUILayout.EndHorizontal();
			}
			GUILayout.EndScrollView();
		} else {
            Debug.LogError("No items available to display");
        }
		
		GUILayout.FlexibleSpace();
		OnGuiEnd();
	}
	
	void Update()
	{
		base.Update();

		// Re-enables the buy buttons once real time passes the stored time; realtimeSinceStartup
		// is unaffected by timeScale.
		if(!clickEnabled && clickEnableTime < Time.realtimeSinceStartup) {
			clickEnabled = true;
		}
	}
}
