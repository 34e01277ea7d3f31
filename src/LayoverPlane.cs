/*
 * Draws a modal IMGUI panel in a fixed 576x1024 virtual layout scaled to the screen, placed and
 * sized by fractional pivot, width and height. Drawing code must call OnGUIStart, draw its
 * content, then OnGuiEnd. OnGuiEnd closes the layout groups OnGUIStart opened and restores the GUI
 * matrix and skin it saved. The close button or the escape key deactivates the object; OnDisable
 * then restores the time scale changed in OnEnable and reactivates parentPlane.
 */
using UnityEngine;

public class LayoverPlane : MonoBehaviour {
	public float width = 1.0f;
	public float height = 1.0f;
	public Vector2 pivot = Vector2.zero;
	public GameObject parentPlane;
	/// <summary>
	/// The value -1 means "no time scale change"; OnEnable and OnDisable both skip the change then.
	/// </summary>
	public float newTimeScale = -1.0f;
	public Texture2D closeButtonTexture;
	public string heading = "SET THIS IN ON_ENABLE";
	public string subHeading = "SET THIS IN ON_ENABLE";
	public GUISkin mySkin;
	public bool changeTimeScale = false;
	protected const float leftMarginSubHeading = 40.0f;
	protected const float middleMargin = 30.0f;
	protected const float buttonTopMargin = 3.0f;
	private float origTimeScale;
	private float aHeight;
	private float aWidth;
	private Vector2 aPivot;
	private float vWidth = 576;
	private float vHeight = 1024;
	private Matrix4x4 oldMatrix;
	private GUISkin oldSkin;
	private bool headingAdded = false;
	/// <summary>
	/// Mathf.Max(1, -40) evaluates to 1, so each heading gap is 1 * height virtual pixels.
	/// </summary>
	protected float topMargin = Mathf.Max(1f, - leftMarginSubHeading);

	protected class ButtonSize {
		public const float Width = 80f;
		public const float Height = 80f;
	}

	void Start() {
		// Caps the fractions at 1 so the panel cannot be wider or taller than the virtual screen;
		// values below zero are not clamped.
		if(height > 1.0f) {
			height = 1.0f;
		}
		if(width > 1.0f) {
			width = 1.0f;
		}
	}

	// Update is called once per frame
	public void Update () {
		// placeholder for android return press
		if (EscapeButtonCheck.IsEscape()) {
			ReturnPressed();
		}
	}

	protected void OnEnable() {
		if(changeTimeScale && newTimeScale != -1.0f) {
			// Saved so OnDisable can put the scale back when the panel closes.
			origTimeScale = Time.timeScale;
			Time.timeScale = newTimeScale;
		}
	
	}

	protected void OnDisable() {
		if(changeTimeScale && newTimeScale != -1.0f && origTimeScale != -1.0f) {
			Time.timeScale = origTimeScale;
		}
		// Runs however the panel was closed, so the parent plane reappears whenever this one is
		// disabled.
		if(parentPlane != null)
			parentPlane.SetActive(true);
	}

	public void ReturnPressed() {
		gameObject.SetActive(false);
	}

	public void OnGUIStart() {
		oldMatrix = GUI.matrix;
		oldSkin = GUI.skin;
		// Scales the 576x1024 virtual coordinates to the real screen; for example, a 1152x2048
		// screen gives a scale of 2 on both axes.
		GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3 (Screen.width / vWidth, Screen.height / vHeight, 1f)); 
		if(mySkin != null) {
			GUI.skin = mySkin;
		}
		// Fractions become virtual pixels; for example, width 0.5 gives 288.
		aWidth = width * vWidth;
		aHeight = height * vHeight;
		aPivot = new Vector2(pivot.x * vWidth, pivot.y * vHeight);
		GUILayout.BeginArea(new Rect(aPivot.x, aPivot.y, aWidth, aHeight),GUI.skin.GetStyle("window"));
		GUILayout.BeginVertical();
		GUILayout.Space(buttonTopMargin * height);
		GUILayout.BeginHorizontal ();
		GUILayout.FlexibleSpace();
		InsertCloseButton();
		GUILayout.Space (buttonTopMargin * width);
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		// Records whether an extra vertical group is opened, so OnGuiEnd closes exactly what was
		// opened; heading must not change between the two calls.
		headingAdded = !string.IsNullOrEmpty (heading);
		if (headingAdded) {
			GUILayout.BeginVertical ();
			GUILayout.Space (topMargin * height);
			GUILayout.BeginHorizontal ();
			GUILayout.Label (heading, GUI.skin.GetStyle ("heading"));
			GUILayout.EndHorizontal ();
			if (!string.IsNullOrEmpty (subHeading)) {
				GUILayout.Space (topMargin * height);
				GUILayout.BeginHorizontal ();
				GUILayout.Space (leftMarginSubHeading * width);
				GUILayout.Label (subHeading, GUI.skin.GetStyle ("subHeading"));
				GUILayout.EndHorizontal ();
				GUILayout.Space (middleMargin * height);
			}
			GUILayout.EndVertical ();
			// Left open for the caller's content and closed in OnGuiEnd.
			GUILayout.BeginVertical ();
		}
	}

	private void InsertCloseButton() {
		if(closeButtonTexture != null) {
			if (GUILayout.Button (closeButtonTexture, GUIStyle.none, GUILayout.Width (ButtonSize.Width * width), GUILayout.Height (ButtonSize.Height * height))) {
				ReturnPressed();
			}
		}
		else {
			// Without a texture, a styled text button is drawn at the same scaled size.
			if(GUILayout.Button (TextStrings.MainMenu.CloseButtonText, GUILayout.Width (ButtonSize.Width * width), GUILayout.Height (ButtonSize.Height * height))) {
				ReturnPressed();
			}
		}
	}

	public void OnGuiEnd() {
		if(headingAdded) {
			GUILayout.EndVertical();
		}
		GUILayout.EndArea();
		// Restoring these keeps GUI drawn afterwards by other components unaffected by this
		// panel's scale and skin.
		GUI.matrix = oldMatrix;
		GUI.skin = oldSkin;
	}

	protected bool IsTouchInsideMe(Vector2 touchPos) {
		// Touch positions have their origin at the bottom left and GUI rects at the top left, so Y
		// is flipped. The rect uses real screen pixels, which matches the scaled panel because
		// both use the same fractions.
		Vector2 touchPos_flippedY = new Vector2(touchPos.x, Screen.height - touchPos.y);

		float aNewPivotX = pivot.x * Screen.width;
		float aNewPivotY = pivot.y * Screen.height;

		Rect myRect = new Rect(aNewPivotX, aNewPivotY, width*Screen.width, height*Screen.height);
		return (myRect.Contains(touchPos_flippedY));
	}
}
