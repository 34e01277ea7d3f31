/*
 * Drives one UFO enemy whose vertical speed scales with wave number. Passing the player by
 * crossingDistanceY adds passScore. A hit adds passScore when the player is star and otherwise
 * subtracts 25; any hit that leaves the total at -50 or lower kills the player.
 */
using UnityEngine;

public class EnemyUfo : Enemy {

    float xSpeed;
    int waveSpeedPercentX;

    float ySpeed = -6f;
    int passScore = 10;
    int collisionScore = -25;
    int power = 1;

    float deviationSpeed = 0.03f;

    int waveSpeedPercentY = 7;
    private bool playerCrossed;

    void Start() {
        IncreaseDifficulty();
        InitializeEnemy(xSpeed, Utility.getRandomDeviation(ySpeed, deviationSpeed), power);
        player = GameObject.FindGameObjectWithTag("Player");
        playerCrossed = false;
    }

    void IncreaseDifficulty() {
        xSpeed = Utility.AddPercent(getWaveNumeber() * waveSpeedPercentX, xSpeed);
        ySpeed = Utility.AddPercent(getWaveNumeber() * waveSpeedPercentY, ySpeed);
    }

    public override void HitByPlayer() {
        // The guard keeps repeated contacts from applying the score change twice.
        if(hitByPlayer || amKilled) return;

        hitByPlayer = true;
        KillMe(player);
        if(gameController != null) {
            if(gameController.isPlayerStar) {
                gameController.AddScore(passScore);
            }
            else {
                gameController.AddScore(collisionScore);
                PlayScoreAnimation();
            }

            if(gameController.score.GetScore() <= -50) {
                killPlayer();
            }

            // Called on every hit that reaches a game controller, star or not.
            gameController.PlayerBumped();
        }
        PlayerController playerCtrl = player.GetComponent<PlayerController>();
        playerCtrl.Collision(gameObject);
    }

    void FixedUpdate() {
        // Once the UFO has crossed or been hit, no further pass score is checked.
        if(playerCrossed || hitByPlayer || amKilled) return;

        // check for player crossing
        if(player != null && player.activeInHierarchy) {
            float distance = gameObject.transform.localPosition.y - player.transform.localPosition.y;

            if(distance < -crossingDistanceY) {
                if(gameController != null)
                    gameController.AddScore(passScore);
                playerCrossed = true;
            }
        }
    }

}
