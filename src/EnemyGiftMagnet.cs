/*
 * Magnet-power gift that the magnet does not pull; on reaching the player it turns on MAGNET
 * through the player's LightManager.
 */
using UnityEngine;

public class EnemyGiftMagnet : EnemyGifts {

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
        // Unity defers Destroy to the end of the frame, so the lines below still run.
        base.ReachedPlayer();
        LightManager lightManager = player.GetComponent<LightManager>();
        if (lightManager != null) {
            lightManager.TurnPower(LightManager.POWER.MAGNET, true);
        } else {
            Debug.LogError("EnemyGiftMagnet:Cannot add star to the player. Null LightManager");
        }
    }

}
