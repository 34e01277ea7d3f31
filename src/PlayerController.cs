/*
 * Moves the player's 2D body in one of two modes. With drag off, axis input becomes rigidbody
 * velocity; with drag on, EasyTouch drags on the `drag` object set a target point that the body
 * lerps toward. Collision pushes the body away from another object and starts a timed state in
 * which input is ignored and the body tilts against its sideways velocity. Update ends that state
 * once Time.time passes resetCollision, and AnimateSpeed then eases the rotation back to zero.
 * Reset runs on enable and when called from the settings screen, re-syncing the drag subscription
 * with the current user setting.
 */
using System;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public GameObject explosion;
    public GameObject drag;
	public Collision collisionAnimator;
	public AudioSource collisionAudioSource;
    public float speed = 20f;
	
	private float xSpeed;
	private float ySpeed;
    private InputMonoBehaviour input;
    /// <summary>
    /// Nullable so that "no target" differs from the origin; it is cleared at drag start and on
    /// collision, which stops MoveToDestination from moving anything.
    /// </summary>
    private Vector3? dragDestination;
	/// <summary>
	/// Start time for the lerp in MoveToDestination; the lerp fraction grows with the time elapsed
	/// since this was set.
	/// </summary>
	private float dragDestinationSetTime;
	/// <summary>
	/// False while a finger is dragging, so Update does not also step toward the target; drag end
	/// sets it back to true.
	/// </summary>
	private bool moveToDestInUpdate = true;
	
	/// <summary>
	/// Lets OnDragEvents add the handlers at most once and remove them only when they were added,
	/// so repeated Reset calls are harmless.
	/// </summary>
	private bool isAdded = false;
	private bool underCollision;
	/// <summary>
	/// Time at which the collision state ends. When Update ends it, this is set to the current time
	/// so the ease back to zero rotation is measured from that moment.
	/// </summary>
	private float resetCollision;
	private float timeOfCollision;
	
	/// <summary>
	/// Lifts the drag target above the touch point, so the body sits above the finger.
	/// </summary>
	private const float DRAG_HOLD_OFFSET = 1.098f;
	private const float COLLISION_FORCE = 11f;
	private const float PLAYER_COLLISION_TIME = 1.4f;
	private const float PLAYER_STAR_COLLISION_TIME = 0.3f;
    private const float DragDelay = 0.5f;
	
	private const float UNIT_SPEED_TILT_DELTA = 0.15f;
	private const float UNIT_SPEED_DRAG_DELTA = 0.1f;
	
	private const float BASE_DRAG_SPEED = 8f;
	
	void Awake() {
        input = GetComponent<InputMonoBehaviour>();
    }
	
	void OnEnable ()
	{
        Reset();
    }

    public void Reset() {
        resetCollision = Time.time;
        timeOfCollision = Time.time;
        moveToDestInUpdate = true;
		underCollision = false;
		if(collisionAnimator != null)
		{
			collisionAnimator.Reset();
		}
		
        if (ApplicationData.instance.userSetting.useDrag) {
            OnDragEvents(true);
        } else {
            OnDragEvents(false);
        }
    }
	
	void OnDisable ()
	{
        OnDragEvents(false);
    }

	private void OnDragEvents(bool toAdd)
	{
		if(toAdd && !isAdded)
		{
            // Without a drag object no handlers are added and isAdded stays false, so drag mode
            // never moves the body.
            if (drag != null) {
                EasyTouch.On_Drag += HandleOn_Drag;
                EasyTouch.On_DragStart += HandleOn_DragStart;
                EasyTouch.On_DragEnd += HandleOn_DragEnd;
                isAdded =  true;
            }
        }
        else if(!toAdd && isAdded)
		{
            EasyTouch.On_Drag -= HandleOn_Drag;
            EasyTouch.On_DragStart -= HandleOn_DragStart;
            EasyTouch.On_DragEnd -= HandleOn_DragEnd;
            isAdded = false;
        }
	}

    void HandleOn_DragStart (Gesture gesture)
    {
        // The handlers hang on static events and can fire after this component is destroyed;
        // Unity's overloaded null comparison catches that case.
        if (this != null && gameObject != null && gesture.pickObject == drag) {
            dragDestination = null;
            dragDestinationSetTime = Time.time;
			moveToDestInUpdate = false;
        }
    }
    
    void HandleOn_Drag (Gesture gesture)
	{
		if(this != null && gameObject != null && gesture.pickObject == drag)
		{
			// During a collision the target is left unchanged, but the set time below is still
			// refreshed.
			if(!underCollision)
			{
				dragDestination = GetZVector(gesture.GetTouchToWordlPoint(0, true), 0);
                dragDestination = new Vector3(dragDestination.Value.x, dragDestination.Value.y + DRAG_HOLD_OFFSET, dragDestination.Value.z);
                MoveToDestination();
            }
            // Refreshed on every drag event, so the lerp fraction in MoveToDestination restarts
            // from zero with each finger move.
            dragDestinationSetTime = Time.time;
		}
	}

    void HandleOn_DragEnd (Gesture gesture)
    {
        // A drag that ends during a collision leaves moveToDestInUpdate false.
        if (this != null && !underCollision && gameObject != null && gesture.pickObject == drag) {
            moveToDestInUpdate = true;
        }
    }	
	
	
	public void Death()
	{	
	    // Create a quaternion with a random rotation in the z-axis
	    Quaternion randomRotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0f,360f));
	    Instantiate(explosion, transform.position, randomRotation);
	    gameObject.SetActive(false);
	}
	
	private void CheckPosition() {
        // Leaving the x range ±1.96 or the y range resets the matching input axis before the
        // position is clamped; z is always forced to 0.
        if (transform.position.x < -1.96f || transform.position.x > 1.96f) {
            input.ResetX();
        }

        if (transform.position.y < Constants.Boundary.getYMinDragAdjusted() || transform.position.y > 4.105f) {
            input.ResetY();
        }

        transform.position = new Vector3(
                                Mathf.Clamp (transform.position.x, -1.96f, 1.96f),
                                Mathf.Clamp (transform.position.y, Constants.Boundary.getYMinDragAdjusted(), 4.105f),
                                0f
								);
    }
	
	private float GetSettingSpeed(){

		// Example: hSpeedValue 5 in drag mode gives 1 + 5 × 0.1 = 1.5; in tilt mode it gives 1 + 5
		// × 0.15 = 1.75; -5 in tilt mode gives 0.25.
		return 1 + ApplicationData.instance.userSetting.hSpeedValue * ((ApplicationData.instance.userSetting.useDrag) ? UNIT_SPEED_DRAG_DELTA : UNIT_SPEED_TILT_DELTA);
	}
	
	private void MoveToDestination()
	{
        if (dragDestination.HasValue)
		{
            // Vector2.Distance compares only x and y.
            float distance = Vector2.Distance(dragDestination.Value, transform.position);
			
			if(distance > 0.01f)
			{
                // Example: distance 0.5, 0.05 s since the target was set and setting speed 1 give
                // 0.05 × 1 × 8 / 0.5 = 0.8 of the way. Lerp clamps the fraction to 1, so each step
                // covers about 8 × speed × elapsed units. Within 0.01 of the target the body snaps
                // onto it.
                transform.position = Vector3.Lerp(transform.position, dragDestination.Value, (Time.time - dragDestinationSetTime) * GetSettingSpeed() * BASE_DRAG_SPEED / distance);
			} else {
                transform.position = dragDestination.Value;
			}

        }
    }
	
	void Update()
	{
		AnimateSpeed();
	    // While colliding, the force added in Collision moves the body and input is ignored until
	    // resetCollision passes.
	    if(underCollision)
		{
	        if(Time.time > resetCollision)
			{
                resetCollision = Time.time;
				
				if(collisionAnimator != null)
				{
					collisionAnimator.DeActivate();
				}
				
				underCollision = false;
				
                transform.rotation = Quaternion.Euler(0, 0, 0);
				
				// Zeroing the velocity stops the knockback when the collision state ends.
				rigidbody2D.velocity = Vector2.zero;

                if (collisionAudioSource != null && collisionAudioSource.enabled) {
                    if (collisionAudioSource.isPlaying) {
                        collisionAudioSource.Stop();
                    }
                }
            }
			
			CheckPosition();
        }
        else
		{
            if (!ApplicationData.instance.userSetting.useDrag) {
                xSpeed = input.GetHorizontal() * speed;
                ySpeed = input.GetVertical() * speed;

                // Only the horizontal speed is scaled by the speed setting; vertical speed uses
                // speed alone.
                rigidbody2D.velocity = new Vector2((xSpeed * GetSettingSpeed()), ySpeed);
            }
            else {
                // In drag mode the velocity is held at zero, so only the direct position changes
                // move the body.
                rigidbody2D.velocity = Vector2.zero;
                if (moveToDestInUpdate) {
                    MoveToDestination();
                }
            }
            CheckPosition();
		}
    }
	
	void AnimateSpeed()
	{
		if(underCollision)
		{
			float requiredAngle = 0;
			float maxAngle = 15;
			float minAngle = 5;
			
			// Fast sideways motion tilts by -0.75° per unit of x velocity (vx 10 gives -7.5°).
			// Slower non-zero motion tilts a fixed 5° against its direction, and zero velocity
			// picks a random side. The result is clamped to ±15° below.
			if(Mathf.Abs(rigidbody2D.velocity.x) > minAngle)
			{
				requiredAngle = rigidbody2D.velocity.x * -0.75f;
			}
			else if(Mathf.Abs(rigidbody2D.velocity.x) != 0)
			{
				requiredAngle = -Mathf.Sign(rigidbody2D.velocity.x) * minAngle;
			}
			else
			{
				requiredAngle = Utility.getRandomSign() * minAngle;
			}
			
			float reachInTime = 0.35f;
			
            // The fraction reaches 1 at 0.35 s after timeOfCollision, and LerpAngle clamps it
            // there.
            requiredAngle = Mathf.LerpAngle(Mathf.DeltaAngle(0, transform.rotation.eulerAngles.z), requiredAngle, (Time.time - timeOfCollision) / reachInTime);

            transform.rotation = Quaternion.Euler(0, 0, Mathf.Clamp(requiredAngle, -maxAngle, maxAngle));
		}
		else
		{
            float reachInTime = PLAYER_STAR_COLLISION_TIME;
			
			// Outside a collision, the rotation eases to 0 within 0.3 s measured from
			// resetCollision, so an upright body stays at 0.
			float requiredAngle = Mathf.LerpAngle(transform.rotation.eulerAngles.z, 0, (Time.time - resetCollision) / reachInTime);

            transform.rotation = Quaternion.Euler(0, 0, requiredAngle);
		}
    }
	
	void FixedUpdate() {
        CheckPosition();
	}
	
	public Vector3 GetZVector(Vector3 origVector, float z = 0){
		
		return new Vector3(origVector.x, origVector.y, z);
	}
			  
	public void Collision(GameObject go){
		
        // In star state the push is scaled to a quarter, the collision lasts 0.3 s instead of 1.4
        // s, and the collision animator is skipped.
        float starForceScale = ApplicationData.instance.isPlayerStar ? 0.25f : 1f;

		// The push points from the other object toward this one, with z removed before
		// normalizing, and is added once per call.
		rigidbody2D.AddForce(starForceScale * COLLISION_FORCE * GetZVector(transform.position - go.transform.position).normalized, ForceMode2D.Force);
		
		underCollision = true;
		timeOfCollision = Time.time;
		resetCollision = timeOfCollision + (ApplicationData.instance.isPlayerStar ? PLAYER_STAR_COLLISION_TIME : PLAYER_COLLISION_TIME);
		
        if (this != null && gameObject != null && gameObject.activeInHierarchy) {
            if (collisionAudioSource != null && collisionAudioSource.enabled) {
                collisionAudioSource.Play();
            }
        }
		
		if(collisionAnimator != null && !ApplicationData.instance.isPlayerStar)
		{
			collisionAnimator.Activate();
		}
		
        // Clearing the target stops the body from being pulled back toward a stale drag point.
        if (ApplicationData.instance.userSetting.useDrag) {
            dragDestination = null;
        }
    }
}
