/*
 * Plays this object's audio once, on the first physics step in which the tagged Player is closer
 * than playerDistance.
 */
using UnityEngine;

public class PlayAudioPlayerDistance : MonoBehaviour 
{
    public float playerDistance;
    GameObject player;
    bool playedHonk;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        playedHonk = false;
    }

    void FixedUpdate()
    {
        if (player != null && player.activeInHierarchy)
        {
             float distance = Vector3.Distance(this.gameObject.transform.localPosition, player.transform.localPosition);
            if (distance < playerDistance && !playedHonk)
            { 
                this.audio.Play();
                // The flag makes the sound play only once for the life of the object.
                playedHonk = true;
            }
        }
    }
}
