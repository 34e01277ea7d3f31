/*
 * On each enable, multiplies the object's original local scale by defaultWidth / screen width and
 * defaultHeight / screen height, but only when a SpriteRenderer is present, and logs the ratios
 * and scales. Disable restores the original scale. For example, on a 1080 × 1920 screen both
 * factors are about 0.533.
 */
using UnityEngine;

public class SpriteResize : MonoBehaviour 
{
	public float defaultWidth = 576f;
	public float defaultHeight = 1024f;
	public Vector3 scale;
	
	private Vector3 initialLocalScale;

	void Awake(){
		initialLocalScale = gameObject.transform.localScale;
	}

    // Use this for initialization
    void OnEnable () 
	{
		Debug.Log("default ratio= "+defaultHeight/defaultWidth);
		Debug.Log("current ratio= "+(float)Screen.height/Screen.width);
		
		scale = new Vector3(defaultWidth/Screen.width, defaultHeight/Screen.height, 1);
		
		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		
		Debug.Log("localScale = "+gameObject.transform.localScale);
		Debug.Log("scale = "+scale);

		if(sr != null)
		{
			// Scaling starts from the scale saved in Awake, so repeated enables do not compound.
			gameObject.transform.localScale = Vector3.Scale(initialLocalScale, scale);
		}
		else
		{
			Debug.LogWarning("No sprite attached to: "+gameObject.name);
		}
		
		Debug.Log("localScale New = "+gameObject.transform.localScale);
    }
	
	void OnDisable(){
		
		gameObject.transform.localScale = initialLocalScale;
	}
}
