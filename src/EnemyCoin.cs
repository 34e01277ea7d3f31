/// <summary>
/// Coin gift that the player's magnet can pull in; once it reaches the player it is destroyed and
/// passes COIN_SCORE to CoinManager.
/// </summary>
public class EnemyCoin : EnemyGifts {
    private const int COIN_SCORE = 10;

    private void Start() {
        InitializeGift(true);
    }

    public override void HitByEnemy(Enemy otherEnemy) {
        return;
    }

    public override void HitByPlayer() {
        base.HitByPlayer();
    }

    protected override void ReachedPlayer() {
        base.ReachedPlayer();
        CoinManager.instance.Add(COIN_SCORE);
    }
}
