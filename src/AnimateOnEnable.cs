/*
 * Restarts the "100points" Animator state every time the object is enabled.
 */
using UnityEngine;

public class AnimateOnEnable : MonoBehaviour {

	void OnEnable()
	{
		Animator animator = GetComponent<Animator>();
		animator.Play("100points");

	}
}
