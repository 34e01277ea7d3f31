using UnityEngine;

/// <summary>
/// Forwards touches on any child GUIElement to the receiver through SendMessage. A touch that
/// begins calls methodNameDown, and a touch that ends calls methodName. Child elements are
/// collected once in Start, so elements added later are never tested.
/// </summary>
public class HitGuiElement : MonoBehaviour {

	public GameObject reciever;
	public string methodName;
	public string methodNameDown;
	
	GUIElement[] guiElements;
	
	// Use this for initialization
	void Start () {
		guiElements = gameObject.GetComponentsInChildren<GUIElement>();
	}
	
	// Update is called once per frame
	void Update () {
        // Nothing is checked unless there is a receiver and at least one of the two method names
        // is set.
        if (guiElements != null && reciever != null && (!string.IsNullOrEmpty(methodName) || !string.IsNullOrEmpty(methodNameDown)))
        {
			for (int i = 0; i < Input.touchCount; ++i)
			{
				if(Input.GetTouch(i).phase.Equals(TouchPhase.Began))
				{
					SomeGuiElementPressed(Input.GetTouch(i).position, true);
				}
						    
			    if(Input.GetTouch(i).phase.Equals(TouchPhase.Ended))
			    {
					SomeGuiElementPressed(Input.GetTouch(i).position, false);
				}				
			}
        }
	}
	
	
	void SomeGuiElementPressed(Vector2 position, bool down = false)
	{
		foreach (GUIElement element in guiElements)
		{
			if (element.HitTest(position))
			{
				if (down && !string.IsNullOrEmpty(methodNameDown))
				{
					reciever.SendMessage(methodNameDown);
				}
				
				if(!down && !string.IsNullOrEmpty(methodName))
				{
					reciever.SendMessage(methodName);
				}
				// Only the first element hit is handled, so overlapping elements send once per
				// touch.
				break;
			}
		}				
	}
}	
