/*
 * Places this object once at start beside an EasyButton. It offsets the button's position by half
 * the width and height of its normal texture, plus offsetX and offsetY.
 */
using UnityEngine;

public class AttachEasyButton : MonoBehaviour {

	public EasyButton easyButton;
	public float width;
	public float height;
	/// <summary>
	/// Evaluates to 0.08.
	/// </summary>
	public float offsetX = 80/1000.0f;
	public float offsetY;

	// Use this for initialization
	void Start () {
		Vector3 pos = easyButton.transform.position;
		Debug.Log ("position = " + pos);
		transform.position = new Vector2(pos.x + easyButton.Scale.x*width/2 + offsetX, pos.y+ easyButton.Scale.y*height/2 + offsetY);
		transform.position = new Vector2(pos.x + easyButton.NormalTexture.width / 2 + offsetX, pos.y+ easyButton.NormalTexture.height/2 + offsetY);

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
