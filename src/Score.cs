/*
 * Holds the score in an ObscuredLong from the anti-cheat library and copies it into a GUIText at
 * every fixed step; AddScore, setScore and Reset change the value, and Hide and Show toggle the
 * whole object.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Score : MonoBehaviour
{
    public GUIText scoreGuiText;
    private ObscuredLong score;

    void Start ()
	{
        if (scoreGuiText == null) {
            scoreGuiText = GetComponentInChildren<GUIText>();
        }
        Reset();
    }
	
	void FixedUpdate (){
        if (scoreGuiText != null) {
            // The text refreshes at the physics step rate, not once per rendered frame.
            scoreGuiText.text = score.ToString();
        }
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    public void Show() {
        gameObject.SetActive(true);
    }
	
	public void AddScore(long score){
        this.score = this.score + score;
	}

    public ObscuredLong GetScore(){
        return score;
	}

    public void Reset() {
        score = 0;
    }
	
	public void setScore(long score){
        this.score = score;
	}
}
