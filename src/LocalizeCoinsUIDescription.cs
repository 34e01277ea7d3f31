/*
 * Fills CoinsUIManager's left and right descriptions with localized text for the configured keys
 * and refreshes them on each language change. A key left at its placeholder is skipped; if both
 * are, nothing subscribes. OnDestroy unsubscribes only while a LanguageManager instance still
 * exists.
 */
using UnityEngine;

public class LocalizeCoinsUIDescription : MonoBehaviour {
	public string localizedKeyLeft = "INSERT_KEY_LEFT_DESCRIPTION";
	public string localizedKeyRight = "INSERT_KEY_RIGHT_DESCRIPTION";

	void Start () {
		if(localizedKeyLeft != "INSERT_KEY_LEFT_DESCRIPTION"
		   || localizedKeyRight != "INSERT_KEY_RIGHT_DESCRIPTION") {
			LanguageManager lm = LanguageManager.Instance;
			lm.OnChangeLanguage += OnChangeLanguage;
			OnChangeLanguage(lm);
		}
	}
	void OnDestroy () {
		if(LanguageManager.HasInstance) {
			LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
		}
	}
	void OnChangeLanguage(LanguageManager thisLanguageManager) 
	{
		if(localizedKeyLeft != "INSERT_KEY_LEFT_DESCRIPTION") {
			GetComponent<CoinsUIManager>().DescriptionLeft = LanguageManager.Instance.GetTextValue(localizedKeyLeft);
		}
		if(localizedKeyRight != "INSERT_KEY_RIGHT_DESCRIPTION") {
			GetComponent<CoinsUIManager>().DescriptionRight = LanguageManager.Instance.GetTextValue(localizedKeyRight);
		}
	}
}
