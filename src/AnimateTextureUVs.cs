using UnityEngine;

[AddComponentMenu("Effects/AnimateUVText")]
public class AnimateTextureUVs : MonoBehaviour {

	// Scrolling speed in U and V.
	public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );


	// Name of texture to look for and manipulate.
	public string textureName = "_MainTex";


	// Material index to look for above texture (counting from 0);
	// only use if there are multiple sets of UVs on this mesh.
	public int materialIndex = 0;

			
	Vector2 uvOffset = Vector2.zero;
	
	/// <summary>
	/// The offset grows by uvAnimationRate per second and is applied to every enabled renderer on
	/// this object.
	/// </summary>
	void LateUpdate() {
		uvOffset += ( uvAnimationRate * Time.deltaTime );
		Renderer[] renderers = GetComponents<Renderer>();
			foreach ( Renderer rend in renderers ) {
				if ( rend.enabled ) {
					Debug.Log ("got oneeee");
					// Reading materials creates per-renderer material copies, and materialIndex
					// must be within range.
					rend.materials[ materialIndex ].SetTextureOffset( textureName, uvOffset );
				}
			}
		}
}
