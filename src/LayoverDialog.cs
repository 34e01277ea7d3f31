using UnityEngine;

/// <summary>
/// Modal dialog base class: hides the parent plane while shown and sends the chosen button's method
/// name to it.
/// </summary>
public class LayoverDialog : MonoBehaviour {

	protected class ButtonSize {
		public const float TotalWidth = 0.65f;
		public const float Height = 0.25f;
		public const float MaxWidth = 300f;
	}

	protected class IconSize {
		public const float Width = 40f; 
		public const float Height = 40f;
	}

	protected const float topMargin = 0.1f;
	protected const float bottomMargin = 0.05f;

	protected GameObject parentPlane;
	protected GUISkin mySkin;

	private float aHeight;
	private float aWidth;
	private Vector2 aPivot;
	
	//Store the orig values of GUI in order to set it back to the original
	//Messes up some settings
	private Matrix4x4 oldMatrix;
	private GUISkin oldSkin;
	private Color oldColor;
	private int oldDepth;
	
	//array storing buttons and the method they return to
	[System.Serializable]
	public class ButtonDetails { 
		public string text; 
		public string method;
	} 
	public ButtonDetails[] buttons;

	private Rect vGuiRect;

	protected Texture2D messageIcon;
	protected EasyButton easyButton;
	//	Dialog starts here
	
	//Ratio of width out of 1; EX: 0.5 = 50% of Screen Width
	protected float width = 1;
	//Ratio of height out of 1; EX: 0.1 = 10% of Screen Height
	protected float height = 1;
	//Left top corner; ratio with respect to Screen; EX: (0,0) = top left corned; (0,0.5) = 50% down (middle left)
	protected Vector2 pivot = Vector2.zero;
	
	protected string message = "SET THIS IN ON_ENABLE";
	protected float alpha = 1;

	//Originial Virtual Plane Width; may need to change for iPad
	private float vWidth = 576f;
	//Original Virtual Plane Height; may need to change for iPad
	private float vHeight = 1024f;

	//Make sure dialog disables the parent (to prevent interactions)
	public void OnEnable() {
		ToggleParent(false);
	}

	//Called whenever a button in buttons[] is pressed
	private void ReturnPressed(){
		ToggleParent(true);
	}

	// We want the main GUI for the guiplane to remain static w.r.t aspect ratio
	// Thus, calculate the aspect ratio of the dialog

	// Actual position in screen coordinates
	protected Rect aGuiRect {
		get {
			Rect actualRect = new Rect (vGuiRect);
			actualRect.x *= Screen.width / vWidth;
			actualRect.y *= Screen.height / vHeight;
			actualRect.width *= Screen.width / vWidth;
			actualRect.height *= Screen.height / vHeight;
			return actualRect;
		}
	}

	//Need for alpha channel effect
	public void OnGUI(){
		oldMatrix = GUI.matrix;
		oldSkin = GUI.skin;
		oldColor = GUI.color;
		oldDepth = GUI.depth;
		
		// Depth 1 puts the dialog behind GUI drawn at a lower depth. All GUI state is restored at
		// the end.
		GUI.depth = 1;
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Screen.width / vWidth, Screen.height / vHeight, 1f));
		if(mySkin!=null){
			GUI.skin = mySkin;
		}

		GUI.color = new Color(oldColor.r,oldColor.g,oldColor.b, alpha);

		aWidth  = width  * vWidth;
		aHeight = height * vHeight;
		aPivot = new Vector2 (pivot.x * vWidth, pivot.y * vHeight);

		vGuiRect = new Rect (aPivot.x, aPivot.y, aWidth, aHeight);

		GUILayout.BeginArea (vGuiRect, GUI.skin.GetStyle("window"));
		GUILayout.BeginHorizontal ();
		if (messageIcon != null || easyButton != null) {
			GUILayout.Space(25);
			GUILayout.BeginVertical(GUILayout.Width(75));
			if (messageIcon != null) {
				GUILayout.Box (messageIcon, GUI.skin.GetStyle ("boxImage"));
			} else if (easyButton != null) {
				// The icon button sends the EasyButton's up message straight to its receiver,
				// without closing the dialog.
				if (GUILayout.Button(easyButton.NormalTexture, GUI.skin.GetStyle ("boxImage"))) {
					if (easyButton.receiverGameObject != null) {
						easyButton.receiverGameObject.SendMessage(easyButton.upMethodName);
					}
				}
			}
			GUILayout.EndVertical ();
		}

		GUILayout.BeginVertical ();
		GUILayout.Space(topMargin * aHeight);
		if(!string.IsNullOrEmpty(message)){

			string labelStyle = "labelMiddle";
			if (buttons == null) {
				labelStyle = "label";
			} else {
				labelStyle = "labelMiddle";
			}

			if (messageIcon != null || easyButton != null) {
				labelStyle = "label";
			}

				GUILayout.Label(message, GUI.skin.GetStyle(labelStyle));
			GUILayout.FlexibleSpace();
		}

		if(buttons != null){
			GUILayout.BeginHorizontal ();
			int buttonWidth = (int)(ButtonSize.TotalWidth*aWidth/buttons.Length);
			// Each button slot is aWidth / n wide, and the button takes 65% of it with equal space
			// on each side. With aWidth 576 and two buttons: width 187 and space 50 on each side.
			int space = (int) ((1 - ButtonSize.TotalWidth) / 2 * (aWidth/buttons.Length));
			for(int i=0;i<buttons.Length;i++){

				GUILayout.Space(space);

				if(GUILayout.Button (buttons[i].text,GUILayout.Width (buttonWidth),GUILayout.Height (ButtonSize.Height*aHeight))){
					// The dialog is closed and the parent reactivated before the message is sent,
					// so the handler runs on an active parent.
					ReturnPressed();
					if(parentPlane != null){
						parentPlane.SendMessage(buttons[i].method);
					}
				}

				GUILayout.Space(space);
			}
			GUILayout.EndHorizontal ();
		}

		GUILayout.Space (bottomMargin * aHeight);
		GUILayout.EndVertical ();
		GUILayout.EndHorizontal ();
		GUILayout.EndArea ();

		GUI.matrix = oldMatrix;
		GUI.skin = oldSkin;
		GUI.color = oldColor;
		GUI.depth = oldDepth;
	}

	protected bool IsTouchInsideMe(Vector2 touchPos) {
		// Touch y counts up from the bottom while the GUI rect counts down from the top, so y is
		// flipped before testing.
		Vector2 inputTouchPos = new Vector2 (touchPos.x, Screen.height - touchPos.y);
		return new Rect (pivot.x * Screen.width, pivot.y * Screen.height, width * Screen.width, height * Screen.height).Contains (inputTouchPos);
	}
	
	//toggle whether we activate or deactivate parent
	void ToggleParent(bool activate) {
		if (parentPlane != null) {
			parentPlane.SetActive(activate);
		}
		// Parent and dialog are always in opposite states.
		gameObject.SetActive (!activate);
	}
}
