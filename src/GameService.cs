/*
 * Keeps a single GameService alive across scene loads, and PostScore hands each score to the
 * UM_GameServiceManager singleton under one fixed leaderboard id.
 */
using UnityEngine;

// Sends scores to the platform's game service.
public class GameService : MonoBehaviour {
	public const string LEADERBOARD_ID = "scoreboard";

	public static GameService instance;

	void Awake() {
		if(instance) {
			DestroyImmediate(gameObject);
		}
		else {
			DontDestroyOnLoad(gameObject);
			instance = this;
		}
	}

	public void PostScore(long score) {
		SA_Singleton<UM_GameServiceManager>.instance.SubmitScore(LEADERBOARD_ID, score);
	}
}
