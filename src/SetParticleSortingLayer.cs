/*
 * At Start, in edit mode as well, puts this object's particle renderer and, depending on the two
 * flags, every child renderer and child particle system renderer onto one sorting layer and order.
 * GetComponentsInChildren also returns components on this object itself.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetParticleSortingLayer : MonoBehaviour
{
	public string sortingLayerName = "Animations";
	public int sortingOrder = 100;
	public bool setAllChildRenderer = true;
	public bool setAllChildPs = true;

	void Start(){
		if(particleSystem != null){
			particleSystem.renderer.sortingLayerName = sortingLayerName;
			particleSystem.renderer.sortingOrder = sortingOrder;
		}
		
		if(setAllChildRenderer){
			Renderer[] rs = GetComponentsInChildren<Renderer>();
			foreach(Renderer r in rs)
			{
				r.sortingLayerName = sortingLayerName;
				r.renderer.sortingOrder = sortingOrder;
			}
		}

		if(setAllChildPs){
			ParticleSystem[] pss = GetComponentsInChildren<ParticleSystem>();
			
			foreach(ParticleSystem ps in pss)
			{
				ps.renderer.sortingLayerName = sortingLayerName;
				ps.renderer.sortingOrder = sortingOrder;
			}
		}
	}
}
