/*
 * Drives one truck enemy whose speeds and side push scale with wave number. Each frame it measures
 * its height above the player. Inside the band from 3 units above to crossingDistanceY below, it
 * shoves itself sideways once, plays its sound and, at night with lights enabled in settings,
 * shows its own spotlight. Once it falls further below, it awards its score once and hides the
 * light. A hit scores and bumps the player when the controller reports star, and otherwise kills
 * the player.
 */
using UnityEngine;

public class EnemyTruck : Enemy {

    public GameObject spotLight;

    float xSpeed;
    float ySpeed = -3f;
    float pushForce = 60f;
    int score = 100;
    int power = 3;

    float deviationSpeedX = 0.03f;
    float deviationSpeedY = 0.03f;

    int waveSpeedPercentX = 2;
    int waveSpeedPercentY = 4;
    int pushForcePercent = 3;

    private bool playerCrossed;
    private bool audioPlayed;
    private bool truckSlided;
    private bool scoreAdded;


    void Start() {
        IncreaseDifficulty();
        InitializeEnemy(Utility.getRandomSign() * Utility.getRandomDeviation(xSpeed, deviationSpeedX), Utility.getRandomDeviation(ySpeed, deviationSpeedY), power);

        playerCrossed = false;
        if(spotLight != null)
            spotLight.SetActive(false);
        else
            Debug.LogError("null spotlight");
    }

    void IncreaseDifficulty() {
        xSpeed = Utility.AddPercent(getWaveNumeber() * waveSpeedPercentX, xSpeed);
        ySpeed = Utility.AddPercent(getWaveNumeber() * waveSpeedPercentY, ySpeed);
        pushForce = Utility.AddPercent(getWaveNumeber() * pushForcePercent, pushForce);

        CheckReverseRotation(ySpeed);
    }

    // Update is called once per frame
    void Update() {
        // Returning here also skips base.Update for a hit or killed truck.
        if(hitByPlayer || amKilled) return;

        if(player != null && player.activeInHierarchy) {
            float distance = gameObject.transform.localPosition.y - player.transform.localPosition.y;

            if(distance < 3f && distance > -crossingDistanceY) {
                if(!truckSlided) {
                    // The force is applied only on the first frame inside the band, against the x
                    // component of GetImpactDirection(player), scaled by pushForce.
                    rigidbody2D.AddForce(new Vector2(-pushForce * GetImpactDirection(player).x, 0), ForceMode2D.Force);
                    truckSlided = true;

                    if(audio != null)
                        audio.Play();

                    if(spotLight != null && ApplicationData.instance.IsNight && ApplicationData.instance.userSetting.useLight)
                        spotLight.SetActive(true);
                }
            }
            else if(distance < -crossingDistanceY && !playerCrossed) {
                AddScore();
            }
        }

        base.Update();
    }

    /// <summary>
    /// scoreAdded keeps a hit and a later crossing from both paying out.
    /// </summary>
    private void AddScore() {
        if(scoreAdded) return;
        scoreAdded = true;

        if(gameController != null)
            gameController.AddScore(score);
        playerCrossed = true;

        PlayScoreAnimation();

        if(spotLight != null)
            spotLight.SetActive(false);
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
