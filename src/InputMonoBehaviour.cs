/*
 * Smooths the device accelerometer with a per-frame low-pass filter and turns the smoothed vector
 * into scaled horizontal and vertical input. Start seeds the filter with the current reading so it
 * does not ramp up from zero, Update blends it each frame, and the getters and Reset methods read
 * or clear the shared lowPassValue.
 */
using UnityEngine;

public class InputMonoBehaviour : MonoBehaviour {
	public float LowPassKernelWidthInSeconds = 1.0F / 30.0F;// Shorter = Less filter
	private Vector3 lowPassValue = Vector3.zero;
	
	private float iphoneSpeedMultiplier = 2.0F;
	private float androidSpeedMultiplier = 2.2F;
	private float ySpeedMultiplier  = 1.3F;
	private int unitPercentIncrease = 15;

	// Initial value
	void Start()
	{
		lowPassValue = Input.acceleration;
	}
	
	// Low pass filter to reduce noise
	void Update()
	{
		// With the default width of 1/30 s, a 60 fps frame moves halfway toward the new reading;
		// Lerp clamps the factor at 1 when frames are slower.
		lowPassValue=Vector3.Lerp(lowPassValue, Input.acceleration, Time.deltaTime/LowPassKernelWidthInSeconds);
	}
	
	public Vector3 getAcceleration() {
		return lowPassValue;
	}
	
	public Vector3 getNormAcceleration() {
		return lowPassValue.normalized;
	}
	
	//This function interferes with the NPC speed, which might affect collision logic, thus should not be used
	private float GetHorizontalDeprecated() {
		float scalingFactor = 1 + ApplicationData.instance.userSetting.hSpeedValue * unitPercentIncrease / 100f;
		return scalingFactor * GetHorizontal();
	}
	
	public float GetHorizontal() {
		return  androidSpeedMultiplier * getNormAcceleration().x;
	}
	
	public float GetVertical() {
		return ySpeedMultiplier * androidSpeedMultiplier * getNormAcceleration().y;
	}
	
	public void ResetX () {
		Vector3 newLowPassValue = lowPassValue;
		newLowPassValue.x = 0;
		lowPassValue = newLowPassValue;
	}
	
	public void ResetY () {
		Vector3 newLowPassValue = lowPassValue;
		newLowPassValue.y = 0;
		lowPassValue = newLowPassValue;
	}
	
	public void ResetZ () {
		Vector3 newLowPassValue = lowPassValue;
		newLowPassValue.z = 0;
		lowPassValue = newLowPassValue;
	}
}
