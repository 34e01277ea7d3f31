/*
 * Switches the scene between day and night by flipping the shared IsNight flag, the night overlay
 * and the player's headlights, and speeds up the background animator.
 */
using UnityEngine;

public class BackgroundManager : MonoBehaviour {

	private const float MAX_ANIMATOR_SPEED = 1.5f;
	public SpriteRenderer nightOverlay;
	public GameAudioManager bgAudioManager;
	public LightManager playerLights;
	public bool		ForceNight;
	public Animator animator;

	void Start()
	{
		if (playerLights == null)
			Debug.LogError ("PlayerLight is null here");
	}

	public void IncreaseSpeed(float delta = 6f)
	{
		// Each call multiplies the speed by 1 + delta/100, capped at 1.5. With the default of 6, a
		// speed of 1.0 becomes 1.06.
		animator.speed = Mathf.Min(MAX_ANIMATOR_SPEED, animator.speed * (1.0f + delta / 100.0f));
	}

	public void	Initialize()
	{
		ApplicationData.instance.IsNight = Utility.getRandomBool();
		Flip();
	}

	public void	Flip()
	{
		// Clearing IsNight first means the flip below always ends at night.
		if (ForceNight)
		{
			ApplicationData.instance.IsNight = false;
		}

		if (ApplicationData.instance.IsNight)
		{
			ApplicationData.instance.IsNight = false;
			nightOverlay.enabled = false;
			playerLights.TurnHeadlight(false);
		}
		else
		{
			ApplicationData.instance.IsNight = true;
			playerLights.TurnHeadlight(true);
			nightOverlay.enabled = true;
		}

		if (bgAudioManager != null)
		{
			bgAudioManager.SetAudio();
		}
	}
}
