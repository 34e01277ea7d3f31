/*
 * Gives the object a random z rotation between -180 and 180 degrees at Start and, when
 * resetEveryEnable is set, again on every enable.
 */
using UnityEngine;

public class RandomRotation : MonoBehaviour
{
	public bool resetEveryEnable = true;
		
	void Start () {
        transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(-180f, 180f));
	}
	
	void OnEnable ()
	{
		if(resetEveryEnable)
		{
            transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(-180f, 180f));
		}
	}
}
