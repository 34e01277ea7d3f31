/*
 * The base enemy. InitializeEnemy sets the speeds, power and velocity, then finds the player and
 * the GameController. Update bounces the enemy between x = ±1.96 while checkEdgeX is on. On a
 * trigger contact with the player it calls the virtual HitByPlayer. On contact with another enemy
 * it compares power and vertical speed. The loser gets KillMe: it spins, is flung sideways and
 * explodes after 1.5 seconds. Otherwise it is pushed away and tilted for one second.
 */
using UnityEngine;

public class Enemy : MonoBehaviour 
{
	protected GameController gameController;	// Reference to game controller
	private int powerInternal;					// How powerful the enemy is, enemy with greater power can kill smaller enemies on contact
	private float xSpeedInternal;				// Horizontal speed
	private float ySpeedInternal;				// Vertical speed
	
	public GameObject globalScoreGameObj;
	public GameObject explosion;
	
	[HideInInspector] public int waveNumber;			// Wave Number, for tutorial
	
	private bool powerDestroy;
	private bool swapX;
	
	/// <summary>
	/// KillMe turns this off so that a dying enemy can leave the side bounds.
	/// </summary>
	private bool checkEdgeX = true;
	private bool swapSpeed = true;
	
	[HideInInspector] public bool hitByPlayer;			// Whether enemy has been hit by the player
	[HideInInspector] public bool amKilled;				// Whether the enemy is dying, cannot kill others, but could be killed again
	[HideInInspector] public bool underCollisionImpact;
	[HideInInspector] public int hitCount;

	public GameObject player;
	
	protected bool amFacingUp = true;

	public const float crossingDistanceY = 0.85f;
	
	// Used to flip enemy from face down position to face up position (as the speed can increase a lot)
	// This is just an animation fool!
	private const float flipFace = -9f;
	
	/*************************** GETTER SETTERS ****************************/
	
	public void SetWaveNumber(int waveNumber)
	{
		this.waveNumber = waveNumber;
	}
	
	public int getWaveNumeber()
	{
		return waveNumber;
	}
	
	public float getPower()
	{
		return powerInternal;
	}
	
	public float getYSpeed()
	{
		return ySpeedInternal;
	}
	
	public float getXSpeed()
	{
		return xSpeedInternal;
	}
	
	public void setYSpeed(float val)
	{
		ySpeedInternal = val;
	}
	
	public void setXSpeed(float val)
	{
		xSpeedInternal = val;
	}
	
	protected void CheckReverseRotation(float ySpeed)
	{
		// Only a downward speed faster than 9 flips the enemy. For example, -10 rotates it 180
		// degrees and clears amFacingUp, which AnimateSpeed reads.
		if(ySpeed < flipFace)
		{
			transform.rotation = Quaternion.Euler(0, 0, 180);
			amFacingUp = false;
		}
	}
	
	// Must be called whenever the enemy object is instantiated, should be used in place of constructor
	public void InitializeEnemy(float xSpeed, float ySpeed, int power)
	{
		hitByPlayer = false;
		amKilled = false;
		
		xSpeedInternal = xSpeed;
		ySpeedInternal = ySpeed;
		powerInternal = power;
		
		if (xSpeedInternal != 0)
		{
			checkEdgeX = true;	
		}
		
		rigidbody2D.velocity = new Vector2(xSpeedInternal, ySpeedInternal);
		
		player = GameObject.FindWithTag("Player");
		
		GameObject gameControllerObject = GameObject.FindWithTag("GameController");
        if(gameControllerObject != null)
        {
            gameController = gameControllerObject.GetComponent<GameController>();
        }
		else
		{
			Debug.LogError("Enemy:Cannot find game control object in 'GameController' script.");
		}
	}

	public void Update()
	{
		if (checkEdgeX)
		{
			bool flipSpeed = false;
			float newX = transform.position.x;
			
			// Example: x = 2.0 is clamped to 1.96 and an x speed of 3 becomes -3. The velocity is
			// only reassigned on such a bounce.
			if (transform.position.x >= 1.96f)
			{
				newX = 1.96f;
				xSpeedInternal = -xSpeedInternal;
				flipSpeed = true;
			} else if (transform.position.x <= -1.96f)
			{
				newX = -1.96f;
				xSpeedInternal = -xSpeedInternal;
				flipSpeed = true;
			}
			
			// Assigning a Vector2 sets z to 0 every frame.
			transform.position = new Vector2(newX, transform.position.y);
			
			if (flipSpeed)
			{
				rigidbody2D.velocity = new Vector2(xSpeedInternal, ySpeedInternal);
			}
		}
		
		AnimateSpeed();
	}

	protected void OnExplode()
	{
		// The explosion is only spawned if any child renderer is visible to a camera. The enemy is
		// destroyed either way.
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		bool anyVisible = false; 
		foreach(Renderer childRenderer in renderers)
		{
			if(childRenderer.isVisible)
			{
				anyVisible = true;
				break;
			}
		}
		
		if ( anyVisible && explosion != null)
			Instantiate(explosion, transform.position, Quaternion.identity);
		Destroy(gameObject);
	}
	
	protected void PlayScoreAnimation()
	{
		Instantiate(globalScoreGameObj, transform.position, Quaternion.Euler(0, 0, 0));
	}
	
	public virtual void HitByPlayer()
	{
	}
	
	public virtual void KillMe(GameObject obj)
	{
		// Something about dying;
		amKilled = true;
		
		RandomRotateMe();
		
		float positionFactor = Random.Range(0.75f, 1.25f);
		
		float directionSign = GetImpactDirection(obj).x;
		// The sign of the impact direction's x is kept while its size is clamped to [0.1, 1]. For
		// example, 0.05 becomes 0.1. Mathf.Sign(0) is 1, so a purely vertical hit flings the enemy
		// right. With factor 1.2 and direction -0.5, the x speed is 25 * 1.2 * -0.5 = -15.
		directionSign = Mathf.Sign(directionSign) * Mathf.Clamp(Mathf.Abs(directionSign), 0.1f, 1f);
		
		setXSpeed(25 * positionFactor * directionSign);
		setYSpeed(-2);
		
		rigidbody2D.velocity = new Vector2(getXSpeed(), getYSpeed());
		checkEdgeX = false;
		Invoke("OnExplode", 1.5f);
	}
	
	public virtual void HitByEnemy(Enemy otherEnemy)
	{
		// This enemy dies if the other is stronger, or if power is equal and the other's y speed
		// is greater. For example, with equal power, the other at -3 and this at -5, this one
		// dies.
		if(otherEnemy.getPower() > getPower() || ((otherEnemy.getPower() == getPower()) && (otherEnemy.getYSpeed() > getYSpeed())))
		{
			KillMe(otherEnemy.gameObject);
		}
		else
		{
			// The enemy is pushed away from the other one. The impact flag, which drives the tilt,
			// is cleared after one second.
			rigidbody2D.AddForce(new Vector2(30 * GetImpactDirection(otherEnemy.gameObject).x, 5 * GetImpactDirection(otherEnemy.gameObject).y ), ForceMode2D.Force);
			underCollisionImpact = true;
			
			Invoke("RemoveCollisionImpact", 1);
		}
	}
	
	private void RemoveCollisionImpact()
	{
		underCollisionImpact = false;
	}
	
	public void killPlayer()
	{
		// With the star flag set the player survives, but the enemy still explodes.
		if (!ApplicationData.instance.isPlayerStar)
			gameController.PlayerIsDead();
			
		OnExplode();
		Destroy(gameObject);
	}
	
	/******************* UTILITY FUNCTIONS *******************/
	
	public Vector3 GetZVector(Vector3 origVector, float z = 0) 
	{
		return new Vector3(origVector.x, origVector.y, z);	
	}
	
	// other is always killing the object as (this - other) because z is set z = 0;
	public Vector3 GetImpactDirection(GameObject other)
	{
		// Points from the other object toward this one, with z flattened to 0 and the vector
		// normalised.
		return GetZVector(this.gameObject.transform.position - other.transform.position, 0).normalized;
	}
	
	// adds score to player
	public void AddScore(int scoreToAdd)
	{
		if (gameController != null)
		{
			gameController.AddScore(scoreToAdd);
		}
	}
	
	private void AnimateSpeed()
	{
		if(underCollisionImpact)
		{
			// Tilt is 15 degrees per unit of x velocity, negated when facing up and offset 180
			// degrees when facing down. Here it is clamped to ±15; for example, vx = 2 facing up
			// gives -30, clamped to -15.
			float cap = underCollisionImpact ? 15 : 8;
			float angle = 15f * rigidbody2D.velocity.x * ((amFacingUp) ? -1 : 1);
			float additiveAngle = (amFacingUp) ? 0 : 180;
			
			transform.rotation =  Quaternion.Euler(0f, 0f, additiveAngle  + Mathf.Clamp(angle, -cap, cap));
		}
	}
	
	private void RandomRotateMe(bool start = true)
	{
		RotatingBackground rotatingScript = gameObject.GetComponent<RotatingBackground>();
		if(rotatingScript != null)
		{
			if(start)
			{
				rotatingScript.Activate(Random.Range(200f, 1000f), -1f);
			}
			else 
			{
				rotatingScript.DeActivate();						
			}
		}
	}
	
	void OnTriggerEnter2D(Collider2D other) 
	{
		// Dying enemies ignore every trigger.
		if (amKilled) 
			return;
		
		// Once ten player or enemy contacts have been counted, the next contact destroys the
		// enemy. The rest of this call still runs.
		if (hitCount == 10)
		{
			Destroy(gameObject);
			OnExplode();
		}
		
		// Boundary contacts neither count as hits nor react.
		if (other.tag == "Boundary") 
		{
		} 
		else if (other.tag == "Player")
		{
			hitCount++;
			if(player == null)
			{
				// Falls back to the collider's object when InitializeEnemy found no tagged player.
				player = other.gameObject;
			}
			HitByPlayer();
		} 
		else if (other.tag == "Enemy")
		{
			hitCount++;
			if(other.gameObject != null)
			{
				Enemy otherEnemy = other.gameObject.GetComponent<Enemy>();
				
				if(otherEnemy != null)
				{
					HitByEnemy(otherEnemy);
				}
			}
		}
	}
}
