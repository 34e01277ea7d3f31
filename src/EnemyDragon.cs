/*
 * Drives one dragon enemy: its speeds are scaled by wave number before InitializeEnemy, and each
 * physics step compares its height with the player's. Coming within 18 units plays its sound once
 * and lights the player's spotlight through LightManager. Falling more than crossingDistanceY
 * below the player awards the score once and turns that light back off. A hit counts as a pass
 * when the game controller reports the player as star; otherwise it kills the player. OnDestroy
 * switches off a spotlight this dragon still holds.
 */
using UnityEngine;

public class EnemyDragon : Enemy {

    private LightManager playerLights;


    private bool scoreAdded;
    private bool playerCrossed;
    private bool audioPlayed;
    /// <summary>
    /// Set only while this dragon holds the player's spotlight on, so AddScore and OnDestroy switch
    /// off only a light it turned on.
    /// </summary>
    private bool turnedPlayerSpotLight;

    float xSpeed = 2f;
    float ySpeed = -6f;
    int score = 50;
    int power = 2;

    float deviationSpeedX = 0.03f;
    float deviationSpeedY = 0.03f;

    int waveSpeedPercentX = 1;
    int waveSpeedPercentY = 5;

    void Start() {
        // Difficulty runs first so the randomised speeds passed to InitializeEnemy already include
        // the wave scaling; the x speed also gets a random sign.
        IncreaseDifficulty();
        InitializeEnemy(Utility.getRandomSign() * Utility.getRandomDeviation(xSpeed, deviationSpeedX), Utility.getRandomDeviation(ySpeed, deviationSpeedY), power);
        if (player != null) {
            playerLights = player.GetComponent<LightManager>();
        }
        playerCrossed = false;
    }

    void IncreaseDifficulty() {
        xSpeed = Utility.AddPercent(getWaveNumeber() * waveSpeedPercentX, xSpeed);
        ySpeed = Utility.AddPercent(getWaveNumeber() * waveSpeedPercentY, ySpeed);

        CheckReverseRotation(ySpeed);
    }

    void OnDestroy() {
        if(playerLights != null) {
            if(turnedPlayerSpotLight) {
                turnedPlayerSpotLight = false;
                playerLights.TurnSpotLight(false);
            }
        }
    }

    void FixedUpdate() {
        if(hitByPlayer || amKilled) return;

        if(player != null && player.activeInHierarchy) {
            float distance = gameObject.transform.localPosition.y - player.transform.localPosition.y;

            if(distance < -crossingDistanceY && !playerCrossed) {
                AddScore();
            }

            if(distance < 18f && !audioPlayed) {
                audio.Play();

                if(playerLights != null) {
                    turnedPlayerSpotLight = true;
                    playerLights.TurnSpotLight(true);
                }

                audioPlayed = true;
            }
        }
    }


    private void AddScore() {
        if(scoreAdded) return;

        scoreAdded = true;

        if(gameController != null)
            gameController.AddScore(score);
        playerCrossed = true;

        PlayScoreAnimation();

        if(playerLights != null) {
            if(turnedPlayerSpotLight) {
                turnedPlayerSpotLight = false;
                playerLights.TurnSpotLight(false);
            }
        }
    }

    public override void HitByPlayer() {
        hitByPlayer = true;
        KillMe(player);
        if(gameController != null && gameController.isPlayerStar) {
            AddScore();

            if(player != null) {
                PlayerController playerCtrl = player.GetComponent<PlayerController>();
                if(playerCtrl != null)
                    playerCtrl.Collision(gameObject);
            }
        }
        else {
            killPlayer();
        }
    }
}
