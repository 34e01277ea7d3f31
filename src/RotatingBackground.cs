using UnityEngine;

// Turns the object about z for a while.
public class RotatingBackground : MonoBehaviour {
	private bool active;
	private float speed;
	private float lifeTime;
	private float angle;

	// speed in degrees a second; a negative lifeTime turns it until DeActivate.
	public void Activate(float speed, float lifeTime) {
		this.speed = speed;
		this.lifeTime = lifeTime;
		angle = 0f;
		active = true;
	}

	public void DeActivate() {
		active = false;
	}

	void Update() {
		if(!active)
			return;
		angle += speed * Time.deltaTime;
		transform.rotation = Quaternion.Euler(0f, 0f, angle);
		if(lifeTime >= 0f) {
			lifeTime -= Time.deltaTime;
			if(lifeTime <= 0f)
				DeActivate();
		}
	}
}
