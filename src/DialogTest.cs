/*
 * A singleton that persists across scene loads and draws debug buttons. The left column opens the
 * three Dialog button sets and a Toast. The right column opens TipManager tips, some of them
 * anchored to the first EasyButton found in the scene.
 */
using UnityEngine;

public class DialogTest : MonoBehaviour 
{
	public static DialogTest instance;

	void Awake()
	{
		if (instance) {
			DestroyImmediate(gameObject);
		} else 
		{
			DontDestroyOnLoad(gameObject);
			
			instance = this;
		}
	}
	
	void OnGUI()
	{
		float margin = 5;
		float left = margin;
		float top = margin;
		// Buttons double in size when either screen side is at least 800. For example, at 1024x768
		// they are 320x80 with an offset of 90. Because top is incremented before each Rect, the
		// first button sits at 5 + 90 = 95.
		var width  = ((Screen.width >= 800 || Screen.height >= 800) ? 320 : 160);
		var height = ((Screen.width >= 800 || Screen.height >= 800) ? 80 : 40);
		var offset = height + 10;
		
		if(GUI.Button(new Rect(left, top += offset, width, height), "dialog1"))
		{
			Dialog.instance.Show(null, "Show the \n\n test dialog",  Dialog.instance.DISMISS);
		}
					
		if(GUI.Button(new Rect(left, top += offset, width, height), "dialog2"))
		{
			Dialog.instance.Show(null, "Show the test dialog", Dialog.instance.YES_NO);
		}

		if(GUI.Button(new Rect(left, top += offset, width, height), "dialog3"))
		{
			Dialog.instance.Show(null, "Show the test dialog", Dialog.instance.YES_NO_NEVER);
		}

		if(GUI.Button(new Rect(left, top += offset, width, height), "toast"))
		{
			Toast.instance.Show("fade me", true, 5f);
		}
		
		
		// right
		left = Screen.width - width - margin;
		// The right column restarts from the same top margin as the left one.
		top = 5;
		
		if(GUI.Button(new Rect(left, top += offset, width, height), "Tip"))
		{
			TipManager.instance.Show(TipManager.TipTypes.ShareVideo, null, null, null, true, 9f);
		}
		
		if(GUI.Button(new Rect(left, top += offset, width, height), "Tip easy button"))
		{
			// FindObjectOfType returns the first EasyButton it finds, or null if there is none,
			// and the result is cast for TipManager.
			TipManager.instance.Show(TipManager.TipTypes.WatchVideo, null, null, (EasyButton) FindObjectOfType(typeof(EasyButton)), true, 9f);
		}
		
		if(GUI.Button(new Rect(left, top += offset, width, height), "Tip speed"))
		{
			TipManager.instance.Show(TipManager.TipTypes.ChangeSpeed, null, null, (EasyButton) FindObjectOfType(typeof(EasyButton)), true, 9f);
		}
		
		if(GUI.Button(new Rect(left, top += offset, width, height), "Rate me"))
		{
			TipManager.instance.Show(TipManager.TipTypes.RateMe, null, null, (EasyButton) FindObjectOfType(typeof(EasyButton)), true, 9f);
		}
	}
}
