/*
 * Schedules enemy waves with Invoke. Each SpawnWave raises the wave counter, nudges the spawn gap
 * and wave size, queues that many SpawnOneEnemy calls spaced by the gap, then queues itself again.
 * Spawn gap and wave size drift back and forth between their min and max, and at each targeted
 * wave the counter is cut back. Each spawned enemy is picked by weight from the enemies array and
 * told the current wave number.
 */
using UnityEngine;

public class EnemySpawner : MonoBehaviour {

    public GameObject[] enemies;
    public int[] enemyWeight;
    private int totalEnemyWeight;

    int spawnDelayPercentIncrease = -5;

    float spawnDelay;
    float minSpawnDelay = 0.8f;
    float maxSpawnDelay = 1.2f;
    const float spawnDelayInitial = 1.5f;

    float numEnemyPerWave;
    int minNumEnemyPerWave = 6;
    int maxNumEnemyPerWave = 10;
    const int numEnemyPerWaveInitial = 5;

    int numWave;
    int numEnemies;

    int numEnemyPercentIncrease = 5;
    const float waveDelay = 3f;
    const float initialStartDelay = 2f;

    const int SLOW_DOWN_WAVE_INTERVAL = 5;
    int nextSlowDownWaveNumber;

    private const int SLOW_DOWN_PERCENT = 20;

    // Use this for initialization
    void Start() {
        spawnDelay = spawnDelayInitial;
        numEnemyPerWave = numEnemyPerWaveInitial;
        nextSlowDownWaveNumber = SLOW_DOWN_WAVE_INTERVAL;
        for(int i = 0; i < enemyWeight.Length; i++) {
            totalEnemyWeight += enemyWeight[i];
        }
        Invoke("SpawnWave", initialStartDelay);
    }

    public void StartSpawningEnemies(int waveNumber) {
        numWave = waveNumber;
        Invoke("SpawnWave", initialStartDelay);
        spawnDelay = maxSpawnDelay;
    }

    void SetDifficultyLevel(int waveNumber) {
        numWave = waveNumber;
    }

    void updateSpawnDelay() {
        spawnDelay = Utility.AddPercent(spawnDelayPercentIncrease, spawnDelay);

        // The gap bounces: starting at 1.5 with -5 percent, it shrinks until under 0.8, then grows
        // until over 1.2, then shrinks again.
        if(spawnDelay < minSpawnDelay && spawnDelayPercentIncrease < 0) {
            spawnDelayPercentIncrease = Mathf.Abs(spawnDelayPercentIncrease);
        }
        else if(spawnDelay > maxSpawnDelay && spawnDelayPercentIncrease > 0) {
            spawnDelayPercentIncrease = -Mathf.Abs(spawnDelayPercentIncrease);
        }
    }

    void updateNumEnemyPerWave() {
        numEnemyPerWave = Utility.AddPercent(numEnemyPercentIncrease, numEnemyPerWave);

        // After both blocks the percent is positive whenever the size is below the minimum and
        // negative whenever it is above, so the size turns back toward the range.
        if(numEnemyPerWave < minNumEnemyPerWave || numEnemyPerWave > maxNumEnemyPerWave) {
            numEnemyPercentIncrease = -numEnemyPercentIncrease;
        }

        if(numEnemyPerWave < minNumEnemyPerWave && numEnemyPercentIncrease < 0) {
            numEnemyPercentIncrease = Mathf.Abs(numEnemyPercentIncrease);
        }
        else if(numEnemyPerWave > maxNumEnemyPerWave && numEnemyPercentIncrease > 0) {
            numEnemyPercentIncrease = -Mathf.Abs(numEnemyPercentIncrease);
        }
    }

    void SpawnWave() {
        numWave += 1;

        updateSpawnDelay();
        updateNumEnemyPerWave();
        // numEnemyPerWave is a float, so a fractional size rounds up: 6.3 runs i from 0 to 6 and
        // spawns seven enemies.
        for(int i = 0; i < numEnemyPerWave; i++) {
            Invoke("SpawnOneEnemy", i * spawnDelay);
        }
        Invoke("SpawnWave", numEnemyPerWave * spawnDelay + waveDelay);

        CheckForSlowDownWaveNumber();
    }

    private void CheckForSlowDownWaveNumber() {
        if(numWave == nextSlowDownWaveNumber) {
            // Cuts the wave counter by SLOW_DOWN_PERCENT, truncated to an int and never below 1,
            // and moves the next cut SLOW_DOWN_WAVE_INTERVAL further on.
            numWave = Mathf.Max(1, (int)Utility.AddPercent(-SLOW_DOWN_PERCENT, numWave));
            nextSlowDownWaveNumber += SLOW_DOWN_WAVE_INTERVAL;
        }

    }

    public void SpawnOneEnemy() {
        if(gameObject.activeSelf) {
            ++numEnemies;
            // random x position
            Vector3 location = new Vector3(Random.Range(-1.96f, 1.96f), transform.position.y, 0f);

            // instantiate it
            GameObject enemy = Instantiate(enemies[getEnemyIndex()], location, transform.rotation) as GameObject;
            //tell it its wave number

            Enemy _thisEnemy = enemy.GetComponent<Enemy>();
            _thisEnemy.SendMessage("SetWaveNumber", numWave);
        }
    }

    int getEnemyIndex() {
        if(totalEnemyWeight <= 0) return 0;

        // Weighted pick: with weights {3, 1} the total is 4, so rand 1 to 3 returns index 0 and
        // rand 4 returns index 1.
        int rand = Random.Range(1, totalEnemyWeight + 1);

        for(int i = 0; i < enemyWeight.Length; i++) {
            rand -= enemyWeight[i];
            if(rand <= 0) {
                return i;
            }
        }

        return 0;
    }
}
