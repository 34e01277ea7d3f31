/*
 * Swings the object back and forth around its starting Y or Z angle. The tilt moves by
 * rotationSpeed degrees per second and reverses at ±maxRotation. The component runs in edit mode
 * too. When lifeTime is set, it disables itself once that many seconds have passed since it was
 * last enabled.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RotatePendulum : MonoBehaviour
{
	public enum RotationAxis
	{
		Y = 0,
		Z = 1,
	}

	public float? lifeTime = null;
	public float rotationSpeed = 2;
	public float maxRotation = 10;
	public RotationAxis rotationAxis = RotationAxis.Z;

	private float angleTilt;
	private float initialAngle;
	private float startTime;
	
	private bool isIncreasing = true;
	
	void Start(){
		switch(rotationAxis)
		{
		case RotationAxis.Y:
			initialAngle = transform.rotation.eulerAngles.y;
			break;
		case RotationAxis.Z:
			initialAngle = transform.rotation.eulerAngles.z;
			break;
		}
		angleTilt = 0;
		isIncreasing = true;
	}

    void OnEnable(){
        startTime = Time.time;
    }

	void Update () {
		// The frame that disables the component still applies one more step below.
		if(lifeTime != null && (Time.time - startTime) > lifeTime)
		{
            enabled = false;
		}

		if(isIncreasing)
		{
			angleTilt += rotationSpeed * Time.deltaTime;
		}
		else
		{
			angleTilt -= rotationSpeed * Time.deltaTime;
		}

		// With maxRotation zero or below, the tilt never reverses and keeps growing.
		if(maxRotation > 0)
		{
			if(angleTilt >= maxRotation)
			{
				isIncreasing = false;
			
				angleTilt = maxRotation;
			}
			else if(angleTilt <= -maxRotation)
			{
				isIncreasing = true;
				
				angleTilt = -maxRotation;
			}
		}
		
		switch(rotationAxis)
		{
		case RotationAxis.Y:
			transform.rotation = Quaternion.Euler(0, initialAngle + angleTilt, 0);
			break;
		case RotationAxis.Z:
			transform.rotation = Quaternion.Euler(0, 0, initialAngle + angleTilt);
			break;
		}
    }
}
