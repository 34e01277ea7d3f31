/*
 * Starts loading app data, then opens the bonus level if the start bonus is visible, else the main
 * menu; first sessions or addDelay add a three-second wait.
 */
using UnityEngine;

public class LoadAppData : MonoBehaviour {
	public bool addDelay;

	void Start () 
	{
		ApplicationData.instance.StartLoading();
		if(LocalAnalytics.instance.GetAppSessionCount() == 0) 
		{
			addDelay = true;
		}
		if(addDelay) {
			Invoke("StartLevel", 3.0f);
		}
		else {
			StartLevel();
		}
	}

	void StartLevel() 
	{
		if(CoinEventsManager.CheckVisibility(CoinEventsManager.BonusEvents.StartBonus)) 
		{
			Application.LoadLevel(ApplicationData.BONUS_LEVEL);
		}
		else 
		{
			Application.LoadLevel(ApplicationData.MAIN_MENU_LEVEL);
		}
	}
}
