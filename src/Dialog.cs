/*
 * A dialog singleton that persists across scene loads and is built on LayoverDialog. It stays
 * inactive until Show copies the parent, message, buttons, size and pivot into the inherited
 * fields and activates it. It offers three button sets, each created on first access and then
 * cached. Each button names its handler as a string.
 */
using UnityEngine;

public class Dialog : LayoverDialog 
{
	public GUISkin dialogSkin;
	private ButtonDetails[] yesNo;
	private ButtonDetails[] yesNoNever;
	private ButtonDetails[] dismiss;

	public static Dialog instance;
	
	/// <summary>
	/// Every call after the first returns the same cached array instance.
	/// </summary>
	public ButtonDetails[] DISMISS
	{
		get {
            if (dismiss == null)
            {
                dismiss = new ButtonDetails[]{
					    new ButtonDetails(){
							// The handler is stored as a method name string, so renaming a handler
							// method does not update this value.
							text = TextStrings.Dialogs.Dismiss, 
							method = "DismissPressed"
						}
				};
			}
			return dismiss;
		}
	}
	
	public ButtonDetails[] YES_NO
	{
		get {
			if (yesNo == null)
            {
                yesNo = new ButtonDetails[]{
					    new ButtonDetails(){
							text = TextStrings.Dialogs.Yes, 
							method = "DialogYesPressed"
						},
						new ButtonDetails(){
							text = TextStrings.Dialogs.No,
							method = "DialogNoPressed"
						}
				};
			}
			return yesNo;
		}
	}

	public ButtonDetails[] YES_NO_NEVER
	{
		get {
			if (yesNoNever == null)
            {
                yesNoNever = new ButtonDetails[]{
					    new ButtonDetails(){
							text = TextStrings.Dialogs.Yes, 
							method = "DialogYesPressed"
						},
						new ButtonDetails(){
							text = TextStrings.Dialogs.No,
							method = "DialogNoPressed"
						},
						new ButtonDetails(){
							text = TextStrings.Dialogs.Never,
							method = "DialogNeverPressed"
						}
				};
			}
			return yesNoNever;
		}
	}	

    public float defaultDialogWidth = 0.6f;
    public float defaultDialogHeight = 0.3f;
    public Vector2 defaultDialogPivot = new Vector2(0.2f, 0.35f);
	
	void Awake()
	{
		// A copy arriving with a later scene is destroyed at once, so the first instance keeps its
		// state.
		if (instance) {
			DestroyImmediate(gameObject);
		} else 
		{
			DontDestroyOnLoad(gameObject);
			
			instance = this;
			
			// must make sure we're disabled to avoid OnGUI's being called since this is persistent
			gameObject.SetActive(false);
			
			// initialize the class field
			mySkin = dialogSkin;
			// initialize the instance fields
			this.message = string.Empty;
			this.width = this.defaultDialogWidth;
            this.height = this.defaultDialogHeight;
			this.pivot = this.defaultDialogPivot;
		}
	}
	
	/// <summary>
	/// Uses the inspector's default pivot and size.
	/// </summary>
	public void Show(GameObject parentPlane, string message, ButtonDetails[] buttons)
	{
		Show(parentPlane, message, buttons, defaultDialogPivot, defaultDialogWidth, defaultDialogHeight);	
	}
	
	public void Show(GameObject parentPlane, string message, ButtonDetails[] buttons, Vector2 dialogPivot, float width, float height)
	{
		this.parentPlane = parentPlane;
		this.message = message;
		this.buttons = buttons;
		
		this.width = width;
		this.height = height;
		
		this.pivot = dialogPivot;
		
		// Activating the object starts its OnGUI drawing. Awake kept it inactive until now.
		gameObject.SetActive(true);	
	}
}
