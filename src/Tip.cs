/*
 * Shows one on-screen tip over the base dialog and hides it after a timeout, a tap, the back key,
 * or when the object it is tied to becomes inactive. Show sets the text and layout and starts a
 * real-time clock. LateUpdate fades the tip in, starts the fade-out once the lifetime passes, and
 * calls DisableMe, which raises TipCompleted and deactivates the object. Handlers added to
 * TipCompleted are also kept in a list so that all of them can be removed when the object is
 * destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tip : LayoverDialog {
	public GUISkin tipSkin;
	public delegate void TipCompletedDelegate();
	private event TipCompletedDelegate RealTipCompleted;
        
	/// <summary>
	/// Handlers stay subscribed after a tip completes, so each later completion calls them again
	/// until they are removed.
	/// </summary>
	public event TipCompletedDelegate TipCompleted{
		add{
			RealTipCompleted += value;
			TipCompletedDelegates.Add(value);
		}
		
		remove{
			RealTipCompleted -= value;
			TipCompletedDelegates.Remove(value);
		}
	}

	public float defaultTipWidth = 0.7f;
	public float defaultTipHeight = 0.25f;
	
	public Vector2 defaultTipPivot = new Vector2(0.15f, 0.25f);

	public const float DEFAULT_TIP_LIFE = 9f;
	private const float FADE_TIME_SEC = 0.5f;

	private GameObject associatedLife;

	public static Tip instance;
	
	private float startTime;
	private bool show;
	private float finalWidth;
	private float finalHeight;
	private bool fade;
	private float lifeTime;
	private List<TipCompletedDelegate> TipCompletedDelegates = new List<TipCompletedDelegate>();
	
	private void Awake(){
		if(instance){
			DestroyImmediate(this.gameObject);
		}
		else{
			DontDestroyOnLoad(this.gameObject);
			instance = this;
			message = string.Empty;
			width = defaultTipWidth;
			height = defaultTipHeight;
			alpha = 0.5f;
		}
	}
	
	private void Start () {
		this.gameObject.SetActive(false);
	}

	private void OnDestroy(){
		RemoveAllEvents();
	}

	private void RemoveAllEvents(){
		foreach(var item in TipCompletedDelegates){
			RealTipCompleted -= item;
		}
		
		TipCompletedDelegates.Clear();
	}
	
	public void LateUpdate(){
		// With no associated object, or with an inactive one, the tip closes immediately and
		// raises TipCompleted once.
		if(associatedLife == null ||!associatedLife.activeInHierarchy){
			DisableMe();
			return;
		}
		
		if(show){
			// Lerp clamps its factor, so with FADE_TIME_SEC at 0.5 the alpha is 0.5 a quarter
			// second after start and stays 1 from half a second on. Real time is used, so the
			// timing continues even when the game's time scale is 0.
			alpha = Mathf.Lerp(0, 1f, (Time.realtimeSinceStartup - startTime) / FADE_TIME_SEC);
			if(Time.realtimeSinceStartup - startTime > lifeTime) {
				if(fade)
					FadeAndDisableMe();
				else
					DisableMe();
			}
		}
		else {
			alpha = Mathf.Lerp(1, 0f, (Time.realtimeSinceStartup - startTime) / FADE_TIME_SEC);
			if(alpha <= 0f)
				DisableMe();
		}
		
		if(EscapeButtonCheck.IsEscape()){
			DisableMe();
		}
	}
	                 
	public void Show(string message, bool fade = true, float lifeTime = DEFAULT_TIP_LIFE, GameObject associatedLife = null, Texture2D messageIcon = null, EasyButton easyButton = null){
		Show(message, fade, lifeTime, defaultTipPivot, defaultTipWidth, defaultTipHeight, associatedLife, messageIcon, easyButton);
	}

	public void Show(string message, bool fade, float lifeTime, Vector2 tipPivot, float width, float height, GameObject associatedLife = null, Texture2D messageIcon = null, EasyButton easyButton = null){
		this.associatedLife = (associatedLife != null ? associatedLife : this.gameObject);
		
		parentPlane = null;
		buttons = null;
		this.messageIcon = messageIcon;
		this.easyButton = easyButton;
		
		this.message = message;
		mySkin = tipSkin;
		this.pivot = tipPivot;

		this.width = width;
		this.height = height;
		
		this.gameObject.SetActive(true);
		
		startTime = Time.realtimeSinceStartup;
		show = true;
		this.lifeTime = lifeTime;
		this.fade = fade;
		// Moving the start back by the fade time makes the tip fully visible on its first frame,
		// but it also shortens the visible time: with a lifetime of 9 the tip closes 8.5 seconds
		// after Show.
		if(!fade) 
			startTime -= FADE_TIME_SEC;
	}
	
	private void DisableMe(){
		if(RealTipCompleted != null){
			RealTipCompleted();
		}

		this.gameObject.SetActive(false);
		associatedLife = this.gameObject;
	}

	private void FadeAndDisableMe(){
		startTime = Time.realtimeSinceStartup;
		show = false;
	}
	
	private void Update(){		
		for(int i = 0; i < Input.touchCount; i++){
			if(Input.GetTouch(i).phase.Equals(TouchPhase.Ended)){
				if(IsTouchInsideMe(Input.GetTouch(i).position)){
					FadeAndDisableMe();
				}
			}
		}
	}
}
