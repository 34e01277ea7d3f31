/*
 * Keeps one instance alive across scene loads and writes each tracking call as a single Debug.Log
 * line: "GA", the hit type, then every argument in brackets, in call order.
 */
using UnityEngine;

// Analytics hits; no analytics service is reachable, so each hit is a line in the log.
public class WelrinorGoogleAnalytics : MonoBehaviour {
	public static WelrinorGoogleAnalytics instance;

	void Awake() {
		if(instance) {
			// A later copy, such as one in a reloaded scene, removes itself at once, so the first
			// one stays the instance.
			DestroyImmediate(gameObject);
		}
		else {
			DontDestroyOnLoad(gameObject);
			instance = this;
		}
	}

	public void TrackAppview(string screen) {
		Hit("appview", screen);
	}

	public void TrackEvent(string category, string action, string label = null, int? value = null) {
		Hit("event", category, action, label, value);
	}

	public void SetCustomDimension(int index, string value) {
		Hit("dimension", index, value);
	}

	public void TrackTransactionItem(string orderId, string name, string affiliation, string price, string sku, string category, string currencyCode, int quantity) {
		Hit("transaction", orderId, name, affiliation, price, sku, category, currencyCode, quantity);
	}

	public void TrackItem(string orderId, string name, string price, int quantity, string sku, string category, string currencyCode) {
		Hit("item", orderId, name, price, quantity, sku, category, currencyCode);
	}

	private void Hit(string type, params object[] values) {
		string line = "GA " + type + ":";
		foreach(object value in values) {
			// A null argument, such as an omitted label or value, joins as empty text and shows as
			// "[]", for example "GA event: [menu] [tap] [] []".
			line += " [" + value + "]";
		}
		Debug.Log(line);
	}
}
