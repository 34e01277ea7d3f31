using UnityEngine;

// A short message without buttons that survives scene loads and hides itself when its time is up.
public class Toast : LayoverDialog {
	public delegate void ToastCompletedDelegate();
	public event ToastCompletedDelegate ToastCompleted;

	public float defaultToastWidth = 0.7f;
	public float defaultToastHeight = 0.12f;
	public Vector2 defaultToastPivot = new Vector2(0.15f, 0.75f);

	public const float DEFAULT_TOAST_LIFE = 3f;
	private const float FADE_TIME_SEC = 0.5f;

	public static Toast instance;

	private float startTime;
	private float lifeTime;
	private bool fade;

	private void Awake(){
		if(instance){
			DestroyImmediate(this.gameObject);
		}
		else{
			DontDestroyOnLoad(this.gameObject);
			instance = this;
			message = string.Empty;
			width = defaultToastWidth;
			height = defaultToastHeight;
			pivot = defaultToastPivot;
			// Hidden until Show, so no OnGUI runs.
			this.gameObject.SetActive(false);
		}
	}

	public static bool isVisible(){
		return instance != null && instance.gameObject.activeSelf;
	}

	// A new message replaces the one showing.
	public void Show(string message, bool fade = true, float lifeTime = DEFAULT_TOAST_LIFE){
		this.message = message;
		this.fade = fade;
		this.lifeTime = lifeTime;
		// Real time, so a toast also ends while the game is paused.
		startTime = Time.realtimeSinceStartup;
		alpha = fade ? 0f : 1f;
		this.gameObject.SetActive(true);
	}

	private void LateUpdate(){
		float age = Time.realtimeSinceStartup - startTime;
		if(age >= lifeTime){
			Hide();
		}
		else if(fade){
			// Fades in over the first half second and out over the last.
			alpha = Mathf.Lerp(0f, 1f, Mathf.Min(age, lifeTime - age) / FADE_TIME_SEC);
		}
	}

	private void Hide(){
		this.gameObject.SetActive(false);
		if(ToastCompleted != null){
			ToastCompleted();
		}
	}
}
