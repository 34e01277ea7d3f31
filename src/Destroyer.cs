/*
 * Destroys the GameObject of any 2D collider entering this object's trigger, whatever its tag.
 */
using UnityEngine;

public class Destroyer : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D col) {
		Destroy(col.gameObject);
	}
}
