/*
 * Slerps the z rotation, by a fraction of Time.deltaTime × smooth each frame, toward the larger
 * signed input value times tiltAngle; for example, vertical -1 and horizontal 0.5 gives 45°.
 */
using UnityEngine;

public class RotateOnPlayerMoment : MonoBehaviour {
    private InputMonoBehaviour input;
    public float smooth = 2f;
    public float tiltAngle = 90f;

    void Awake() {
        input = transform.GetComponent<InputMonoBehaviour>();
    }

    void Update () {
        float intensity = Mathf.Max(input.GetVertical(), input.GetHorizontal()) * tiltAngle;
        Quaternion target = Quaternion.Euler(0, 0, intensity);
        transform.rotation = Quaternion.Slerp(transform.rotation, target, Time.deltaTime * smooth);
	}
}
