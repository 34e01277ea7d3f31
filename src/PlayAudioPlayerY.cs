/*
 * Adds 10 points to the scene's GameController once, when this object comes within playerDistanceY
 * above the tagged Player or goes below it.
 */
using UnityEngine;

public class PlayAudioPlayerY : MonoBehaviour 
{
    public float playerDistanceY;
    GameObject player;
    GameController gc;
    bool scoreAdded;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        GameObject gcGlobal = GameObject.FindGameObjectWithTag("GameController");
        if (gcGlobal != null)
        {
            gc = gcGlobal.GetComponent<GameController>();
        }
        scoreAdded = false;
    }

    void FixedUpdate()
    {
        if (!scoreAdded && player != null && player.activeInHierarchy)
        {
            // This is a signed difference, not an absolute one. With playerDistanceY 1 and the
            // player at y 1, an object at y 3 gives 2 and waits, while one at 1.5 gives 0.5 and
            // scores. Any object below the player gives a negative value and scores.
            float distance =  gameObject.transform.localPosition.y - player.transform.localPosition.y ;

            if (distance < playerDistanceY)
            {
                // Without a GameController the score is never added and scoreAdded stays false, so
                // the check repeats.
                if (gc != null)
                {
                    gc.AddScore(10);
                    scoreAdded = true;
                }
            }
        }
    }
}
