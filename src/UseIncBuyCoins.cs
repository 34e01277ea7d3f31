/*
 * Shows one incremental-buy event's coin amount for its current step in the child GUIText. A
 * matching subtraction only advances the counter; the text is refreshed on the next OnEnable.
 */
using UnityEngine;

public class UseIncBuyCoins : MonoBehaviour {

    public CoinEventsManager.IncBuyEvents incBuyEventValue;

    private int counter;
    private GUIText guiText;

    // Use this for initialization
    void Awake()
    {
        guiText = gameObject.GetComponentInChildren<GUIText>();
        Debug.Log("Text == " + guiText.text);
        CoinManager.instance.IncBuyEventSubtracted += HandleIncBuyEventSubtracted;
        counter = 0;
    }

    void OnEnable()
    {
        if (guiText != null)
        {
            Debug.Log("GuiText set");
            // The "n0" format adds group separators and no decimals. For example, 12500 becomes
            // "12,500" in a culture that uses commas.
            guiText.text = CoinEventsManager.IncBuyEventInfo[(int)incBuyEventValue].getCoins(counter).ToString("n0");
        }
    }

    void OnDestroy()
    {
        if (CoinManager.instance != null)
        {
            CoinManager.instance.IncBuyEventSubtracted -= HandleIncBuyEventSubtracted;
        }
    }

    void HandleIncBuyEventSubtracted(CoinEventsManager.IncBuyEvents eventValue, int counter)
    {
        if (eventValue == incBuyEventValue)
        {
            // Moves to the step after the one reported as subtracted.
            this.counter = counter + 1;
        }
    }
}
