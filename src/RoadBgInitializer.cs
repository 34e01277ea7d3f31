/*
 * At start, swaps both backgrounds to the beach sprite by chance or by force, unless garden is
 * forced, then destroys itself.
 */
using UnityEngine;

public class RoadBgInitializer : MonoBehaviour
{

	public Sprite beach;
	public SpriteRenderer bg1, bg2;
	public bool forceGarden, forceBeach;

	// Use this for initialization
	void Start ()
	{

		if(!forceGarden)
		{
			if(Utility.getRandomBool() || forceBeach)
			{
				//switch to beach
				bg1.sprite = beach;
				bg2.sprite = beach;
				
			}
		}

		Destroy(gameObject);
	}

}
