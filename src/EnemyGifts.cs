/*
 * Gifts fall as enemies, then home in on the player once triggered: by a player hit at
 * TOUCH_SPEED, or, for magnet-attracted gifts while ApplicationData's magnet flag is set, by
 * FixedUpdate finding the player within MAGNET_DISTANCE. Update then steps the gift toward the
 * player and calls the overridable ReachedPlayer when close enough.
 */
using UnityEngine;

public class EnemyGifts : Enemy {

    private const float DEFAULT_YSPEED = -3f;
    public const float MAGNET_DISTANCE = 7f;
    private const float DEFAULT_FOLLOW_SPEED = 8f;
    private const float MIN_DISTANCE_TOUCH = 0.4f;
    public const float TOUCH_SPEED = 10f;

    public bool isMagnetAttracted {
        get;
        set;
    }

    private bool moveToPlayer;
    private float speed = DEFAULT_FOLLOW_SPEED;

    public void InitializeGift(bool isMagnetAttracted = false,float ySpeed = DEFAULT_YSPEED) {
        this.isMagnetAttracted = isMagnetAttracted;
        InitializeEnemy(0, ySpeed, 0);
    }

    public override void HitByPlayer() {
        RotatePendulum rp = GetComponent<RotatePendulum>();
        if (rp != null) {
            rp.rotationSpeed = 500;
            rp.maxRotation = 360;
        } else {
            Debug.LogError("EnemyGifts: pendulum  is null.");
        }
        SpriteRenderer spriteRender = GetComponent<SpriteRenderer>();
        if (spriteRender != null) {
            spriteRender.sortingLayerName = "Foreground";
        } else {
            Debug.LogError("EnemyGifts: starSpriteRender  is null.");
        }
        // Missing components only log errors; the gift still flies to the player.
        StartMoveToPlayer(TOUCH_SPEED);
    }

    public void Update() {
        base.Update();
        if (moveToPlayer && player != null && player.activeInHierarchy == true) {          
            // MoveTowards never overshoots: at speed 10 and a 0.02 s frame the gift advances at
            // most 0.2 units.
            transform.position = Vector3.MoveTowards(transform.position, player.transform.position, Time.deltaTime * speed);
            float distance = Vector3.Distance(transform.position, player.transform.position);
            // Within 0.4 units counts as touching; the Destroy in ReachedPlayer ends further
            // updates after this frame.
            if (distance <= MIN_DISTANCE_TOUCH) {
                ReachedPlayer();
            }
        }
    }

    protected virtual void StartMoveToPlayer(float speed = DEFAULT_FOLLOW_SPEED) {
        moveToPlayer = true;
        this.speed = speed;
    }

    protected virtual void ReachedPlayer() {
        Destroy(gameObject);
    }

    void FixedUpdate() {
        // Skipping gifts already moving keeps a hit gift at speed 10 instead of resetting it to 8.
        if (isMagnetAttracted == true && ApplicationData.instance.isPlayerMagnet && player != null && player.activeInHierarchy == true && moveToPlayer == false) {
            Vector2 positionA = new Vector2(gameObject.transform.position.x,
                                            gameObject.transform.position.y);
            Vector2 positionB = new Vector2(player.transform.position.x,
                                            player.transform.position.y);
            // Only x and y count: a gift at (3,4) and the player at (0,0) are 5 apart, under 7, so
            // following starts at speed 8.
            float distance = Vector2.Distance(positionA, positionB);
            if (distance < MAGNET_DISTANCE) {
                StartMoveToPlayer();
            }
        }
    }
    
}
