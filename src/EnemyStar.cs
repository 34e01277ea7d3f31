/*
 * Star-power gift that the magnet does not pull; on reaching the player it turns on STAR through
 * the player's LightManager.
 */
using UnityEngine;

public class EnemyStar : EnemyGifts {

    // Use this for initialization
    void Start() {
        InitializeGift(false);
    }

    public override void HitByEnemy(Enemy otherEnemy) {
        return;
    }

    public override void HitByPlayer() {
        base.HitByPlayer();
    }

    protected override void ReachedPlayer() {
        // Unity defers Destroy to the end of the frame, so the power is still granted below.
        base.ReachedPlayer();
        LightManager lightManager = player.GetComponent<LightManager>();
        if (lightManager != null) {
            lightManager.TurnPower(LightManager.POWER.STAR, true);
        } else {
            Debug.LogError("EnemyStar:Cannot add star to the player. Null LightManager");
        }
    }

}
