/*
 * Drives the night lights and the star and magnet power-ups. The lights show only when
 * ApplicationData reports night and the user allows lights, and the spotlight stays on while any
 * caller still holds it. The two powers exclude each other and keep their flags in
 * ApplicationData. Update reads those flags to time each power: after MAX_WARNING_TIME seconds the
 * active power's object blinks, and after MAX_POWER_TIME seconds the power is switched off.
 */
using UnityEngine;

public class LightManager : MonoBehaviour {

	const float MAX_POWER_TIME = 10.0f;
	const float MAX_BLINK_TIME = 2.0f;
	const float POWER_BLINK_OFF_INTERVAL = 0.12f;
	const float POWER_BLINK_ON_INTERVAL = 0.22f;
	const float MAX_WARNING_TIME = 8.0f;
	public GameObject headLight = null;
	public GameObject spotLight = null;
	public GameObject starObj = null;
	public GameObject magnetObj = null;
	public AudioSource powerCollected = null;

	private int spotLightCnt = 0;

	private float powerStartTime = 0;
	private bool isPowerBlinking = false;
	private float nextStartBlinkToggle = 0.0f;

	public enum POWER {
		STAR,
		MAGNET
	}

	public void ResetLight() {
		TurnHeadlight (true);
		spotLight.SetActive(false);
		spotLightCnt = 0;
	}
	
	public void TurnHeadlight(bool on) {

		if (ApplicationData.instance.IsNight && ApplicationData.instance.userSetting.useLight && on) {
			headLight.SetActive(true);
			
		} else {
			headLight.SetActive(false);
		}
	}
	
	public void TurnSpotLight(bool on) {

		// Outside night, or with lights disabled, any call switches both lights off and zeroes the
		// count.
		if (!ApplicationData.instance.IsNight || !ApplicationData.instance.userSetting.useLight) {
			ResetLight();
			return;
		}
		
		if (on) {
			// Counted, so two on calls need two off calls before the spotlight hides; extra off
			// calls stop at zero.
			spotLightCnt++;
			spotLight.SetActive(true);
			
		} else {
			
			if (spotLightCnt > 0) {
				spotLightCnt--;
			}
			if (spotLightCnt == 0) spotLight.SetActive(false);
		}
	}
	
	public void TurnPower(POWER power, bool on) {
		
		if(on){ // keep start time
			// Turning a power on restarts the timer, so collecting it again gives another full
			// MAX_POWER_TIME.
			powerStartTime = Time.time;
			if(powerCollected != null){
				powerCollected.Play();
			} else {
				Debug.LogError("PowerCollected Audio is null in LightManager");
			}
		} else {
			powerStartTime = 0; // remove start time
		}
		// Any blink in progress stops, and TurnPowerInternal then sets the object's final
		// visibility.
		isPowerBlinking = false;
		
		switch (power) {
			case POWER.STAR:
				if(on) {
					TurnPowerInternal(POWER.STAR, true);
					TurnPowerInternal(POWER.MAGNET, false);
					
				} else {
					TurnPowerInternal(POWER.STAR, false);	
				}
				break;

			case POWER.MAGNET:
				if(on){
					TurnPowerInternal(POWER.MAGNET, true);
					TurnPowerInternal(POWER.STAR, false);
					
				} else {
					TurnPowerInternal(POWER.MAGNET, false);	
				}
				break;
		}
	}
	
	private void TurnPowerInternal(POWER power, bool on) {
		switch (power) {
			case POWER.STAR:
				ApplicationData.instance.isPlayerStar = on;
				if (starObj != null) {
					starObj.SetActive(on);
				}
				break;
			
			case POWER.MAGNET:
				ApplicationData.instance.isPlayerMagnet = on;
				if (magnetObj != null) {
					magnetObj.SetActive(on);
				}
				break;
		}
	}
	
	private GameObject getPowerGameObject() {

		// The star wins when both flags are set.
		if (ApplicationData.instance.isPlayerStar) {
			return starObj;
		} else if (ApplicationData.instance.isPlayerMagnet) {
			return magnetObj;
		}
		return null;
	}

	// Use this for initialization
	void Start () {
		ResetLight ();
		
		if (starObj != null) {
			starObj.SetActive(false);
		}
		if(magnetObj != null){
			magnetObj.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
		if (ApplicationData.instance.isPlayerStar || ApplicationData.instance.isPlayerMagnet) {

			// A power turned on at t=0 starts blinking on the first frame after t=8 and ends on
			// the first frame after t=10.
			if((Time.time - powerStartTime) > MAX_POWER_TIME) {
				if(ApplicationData.instance.isPlayerStar) {
					TurnPower(POWER.STAR, false);
				}
				if(ApplicationData.instance.isPlayerMagnet) {
					TurnPower(POWER.MAGNET, false);
				}
			}
			else if(!isPowerBlinking && (Time.time - powerStartTime) > MAX_WARNING_TIME) {
				isPowerBlinking = true;
				nextStartBlinkToggle = Time.time;
			}

			
			// The first toggle comes a frame after blinking starts, because nextStartBlinkToggle
			// equals Time.time on that frame.
			if (isPowerBlinking && Time.time > nextStartBlinkToggle) {
				
				bool isActive = ToggleSprite();
				nextStartBlinkToggle = Time.time + (isActive? POWER_BLINK_ON_INTERVAL : POWER_BLINK_OFF_INTERVAL);
			}	
		}
	}
	
	private bool ToggleSprite() {
		
		GameObject g = getPowerGameObject();
		if (g != null) {
			// The flip reads activeInHierarchy, so an object hidden by an inactive parent is set
			// active.
			bool state = !g.activeInHierarchy;  
			g.SetActive(state);
			return state;
		}
		return false;
	}
}
