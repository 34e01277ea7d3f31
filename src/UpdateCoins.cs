/*
 * Mirrors CoinManager's coin total into the child GUIText. It refreshes in Start, on OnEnable and
 * on each NumCoinsChanged.
 */
using UnityEngine;

public class UpdateCoins : MonoBehaviour {

    private GUIText guiText;
    public bool useK = true;
    public bool addColon = false;

	// Use this for initialization
	void Start () {
        guiText = gameObject.GetComponentInChildren<GUIText>();
        CoinManager.instance.NumCoinsChanged += HandleNumCoinsChanged;
        HandleNumCoinsChanged();
	}

    void OnDestroy()
    {
        if (CoinManager.instance != null)
        {
            CoinManager.instance.NumCoinsChanged -= HandleNumCoinsChanged;
        }
    }

    void OnEnable()
    {
        // The first OnEnable runs before Start, while guiText is still null, so nothing is written
        // until Start.
        HandleNumCoinsChanged();
    }
	
    void HandleNumCoinsChanged()
    {
        if (CoinManager.instance != null)
        {
            SetValue(CoinManager.instance.GetCoins());
        }
    }

    public void SetValue(int value)
    {
        if (guiText != null)
        {
            // An optional leading colon is added before the formatted number. useK is passed
            // through to Utility.getNumberString.
            guiText.text = (addColon ? ":" : string.Empty) + Utility.getNumberString(value, useK);
        }
    }
}
