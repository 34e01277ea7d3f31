/*
 * Spawns waves of randomly chosen prefabs at this object's height. The first wave comes after 5
 * seconds and each wave schedules the next 20 seconds later. A wave schedules single spawns half a
 * second apart. Each spawn's x lies within 1 unit of the previous spawn's x and is clamped to
 * ±1.96. prevCoinX is shared by all spawns and is cleared when a wave is scheduled, so each wave
 * starts at a fresh random x.
 */
using UnityEngine;

public class CoinSpawner : MonoBehaviour
{
    const float INITIAL_WAVE_DELAY = 5f;

    const float WAVE_GAP = 20f;
    const float CONSECUTIVE_SPAWN_DELAY = 0.5f;
    const float CONSECUTIVE_COIN_MAX_X_GAP = 1f;
    const int MIN_COINS_PER_WAVE = 14;
    const int MAX_COINS_PER_WAVE = 20;


    public GameObject[] enemies;
    public int[] enemyWeight;
    private int totalEnemyWeight;

    float? prevCoinX = null;

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < enemyWeight.Length; i++)
        {

            totalEnemyWeight += enemyWeight[i];
        }
        Invoke("SpawnWave", INITIAL_WAVE_DELAY);
    }


    void SpawnWave()
    {
        // The integer overload excludes the maximum, so a wave has 14 to 19 spawns.
        int totalEnemyToSpawn = Random.Range(MIN_COINS_PER_WAVE, MAX_COINS_PER_WAVE);
        for (int i = 0; i < totalEnemyToSpawn; i++)
        {

            Invoke("SpawnOneEnemy", i * CONSECUTIVE_SPAWN_DELAY);
        }

        Invoke("SpawnWave", WAVE_GAP);
        prevCoinX = null;
    }

    public void SpawnOneEnemy()
    {
        // Nothing is spawned while this object is inactive.
        if (gameObject.activeSelf)
        {
            if (prevCoinX == null)
            {
                prevCoinX = Random.Range(-1.96f, 1.96f);
            }
            else
            {
                prevCoinX = Mathf.Clamp(Random.Range(prevCoinX.Value - CONSECUTIVE_COIN_MAX_X_GAP, prevCoinX.Value + CONSECUTIVE_COIN_MAX_X_GAP), -1.96f, 1.96f);
            }
            Vector3 spawnPos = new Vector3(prevCoinX.Value, transform.position.y, 0);
            Instantiate(enemies[getEnemyIndex()], spawnPos, transform.rotation);
        }
    }

    private int getEnemyIndex()
    {
        if (totalEnemyWeight <= 0)
        {
            return 0;
        }

        // This draws from 1 to the total and subtracts weights until the result reaches zero or
        // below. With weights {3,1}, a draw of 3 returns 0 and a draw of 4 returns 1.
        int randomIndex = Random.Range(1, totalEnemyWeight + 1);
        for (int i = 0; i < enemyWeight.Length; i++)
        {

            randomIndex -= enemyWeight[i];
            if (randomIndex <= 0)
            {
                return i;
            }
        }
        return 0;
    }

}
