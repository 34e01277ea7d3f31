/*
 * Drives a coin panel. On Start it switches on at most one background object and at most one coin
 * picture, chosen by the inspector enums, and then writes the coin count and description texts.
 * The count comes from one of three sources, in this priority: the bonus event's coin value, the
 * incremental-buy event's amount for the current counter, or numCoinsToShow. Awake subscribes to
 * CoinManager. A bonus event being added re-runs the visibility check. An incremental-buy
 * subtraction for the matching event advances the counter, and OnEnable picks up the new value.
 * Text sizes are computed from the AutoFontResize ratios that Awake captures, so Awake has to run
 * before any resize.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CoinsUIManager : MonoBehaviour
{
    public enum Background
    {
        None,
        Normal,
        LeftPeek,
        RightPeek,
        UpPeek
    };

    public enum CoinPic
    {
        None,
        Normal,
        PlusCoin
    };

    /// <summary>
    /// These drive the counter resize. Each character fewer than 5 adds 0.16 to the scale, and each
    /// extra character subtracts 0.16. For example, "12" has length 2, so the scale gains (5 - 2) *
    /// 0.16 = 0.48.
    /// </summary>
    private const int ExpectedStringSizeInCounter = 5;
    private const float GUI_SIZE_PER_CHAR = 0.16f;

    public CoinEventsManager.BonusEvents bonusEventValue;     // If Any
    public CoinEventsManager.IncBuyEvents incBuyEventValue;   // Either this or the above will also show the GUI
    public Background background;
    public CoinPic coinPic;
    public string DescriptionLeft;
    public string DescriptionRight;
    public bool AutoCheckVisibility = true;  // Only for bonus events

    /// <summary>
    /// -1 means there is no explicit count. When neither event is set, SetAndResizeText then leaves
    /// the coin text as it is.
    /// </summary>
    public int numCoinsToShow = -1;
    public bool adjustTextSizeOnScale = true;

    public GameObject coinsUIObject;
    public GameObject leftPeekBg;
    public GameObject rightPeekBg;
    public GameObject normalBg;
    public GameObject upPeekBg;
    public GameObject plusCoinPic;
    public GameObject normalCoinPic;
    public GUIText coinCountGUIText;

    public GUIText descriptionGUITextLeft;
    public GUIText descriptionGUITextRight;

    /// <summary>
    /// These hold the heightRatio values read in Awake. setGUITextSize always divides these
    /// originals, so repeated resizes do not compound on ratios it has already written.
    /// </summary>
    private int coinCountGUITextScale;
    private int descriptionGUITextLeftScale;
    private int descriptionGUITextRightScale;

    /// <summary>
    /// This is passed to getCoins. It is set to one past the counter reported by
    /// IncBuyEventSubtracted.
    /// </summary>
    private int incrementalEventCounter;

    void Awake()
    {
        try
        {
            // With both events set, Awake logs and returns before subscribing and before capturing
            // the original ratios.
            if (bonusEventValue != CoinEventsManager.BonusEvents.None &&
                incBuyEventValue != CoinEventsManager.IncBuyEvents.None)
            {
                Debug.LogError("Two events associated with one instance: " + bonusEventValue + " , " + incBuyEventValue);
                return;
            }

            incrementalEventCounter = 0;
            if (CoinManager.instance == null)
            {
                if(gameObject != null)
                    Debug.LogError("Coin manager instance is null: " + gameObject.name);
                else
                    Debug.LogError("Coin manager instance is null: " + name);
            }
            else
            {
                // Register
                CoinManager.instance.BonusEventAdded += HandleBonusEventAdded;
                CoinManager.instance.IncBuyEventSubtracted += HandleIncBuyEventSubtracted;
            }

            // These must be read before the first SetAndResizeText, because that call overwrites
            // heightRatio on the same components.
            coinCountGUITextScale = coinCountGUIText.GetComponent<AutoFontResize>().heightRatio;
            descriptionGUITextLeftScale = descriptionGUITextLeft.GetComponent<AutoFontResize>().heightRatio;
            descriptionGUITextRightScale = descriptionGUITextRight.GetComponent<AutoFontResize>().heightRatio;
        }
        catch (System.NullReferenceException e)
        {
            // A missing reference, including a missing AutoFontResize, is logged here rather than
            // thrown. Any steps after the failing one are skipped.
            Debug.LogException(e);
        }
    }

    void Start()
    {
        // All four are switched off first so that only the selected one ends up active.
        // Background.None leaves every background hidden.
        leftPeekBg.SetActive(false);
        rightPeekBg.SetActive(false);
        normalBg.SetActive(false);
        upPeekBg.SetActive(false);

        switch (background)
        {
            case Background.LeftPeek:
                leftPeekBg.SetActive(true);
                break;
            case Background.RightPeek:
                rightPeekBg.SetActive(true);
                break;
            case Background.Normal:
                normalBg.SetActive(true);
                break;
            case Background.UpPeek:
                upPeekBg.SetActive(true);
                break;
        }

        normalCoinPic.SetActive(false);
        plusCoinPic.SetActive(false);

        switch (coinPic)
        {
            case CoinPic.Normal:
                normalCoinPic.SetActive(true);
                break;
            case CoinPic.PlusCoin:
                plusCoinPic.SetActive(true);
                break;
        }

        SetAndResizeText();
    }

    void OnDestroy()
    {
        if (CoinManager.instance != null)
        {
            CoinManager.instance.BonusEventAdded -= HandleBonusEventAdded;
            CoinManager.instance.IncBuyEventSubtracted -= HandleIncBuyEventSubtracted;
        }
    }

    void SetAndResizeText()
    {
        setGUITextSize(descriptionGUITextLeft, descriptionGUITextLeftScale);
        setGUITextSize(descriptionGUITextRight, descriptionGUITextRightScale);

        if (bonusEventValue != CoinEventsManager.BonusEvents.None)
        {
            // The bonus event takes priority. BonusEventInfo is indexed by the enum's integer
            // value.
            coinCountGUIText.text = Utility.getNumberString(CoinEventsManager.BonusEventInfo[(int)bonusEventValue].numCoins, true);
        }
        else if (incBuyEventValue != CoinEventsManager.IncBuyEvents.None)
        {
            // This shows the amount for the step after the last subtraction reported for this
            // event.
            coinCountGUIText.text = Utility.getNumberString(CoinEventsManager.IncBuyEventInfo[(int)incBuyEventValue].getCoins(incrementalEventCounter), true);
        }
        else if (numCoinsToShow != -1)
        {
            coinCountGUIText.text = Utility.getNumberString(numCoinsToShow, true);
        }
        else
        {
            // Do nothing
        }
        // Sized after the new count is written, so the counter adjustment uses its length.
        setGUITextSize(coinCountGUIText, coinCountGUITextScale, true);

        // A description is only overwritten when the inspector string is non-empty. Otherwise the
        // GUIText keeps whatever it already shows.
        if (descriptionGUITextLeft != null && !string.IsNullOrEmpty(DescriptionLeft))
        {
            descriptionGUITextLeft.text = DescriptionLeft;
        }

        if (descriptionGUITextRight != null && !string.IsNullOrEmpty(DescriptionRight))
        {
            descriptionGUITextRight.text = DescriptionRight;
        }
    }

    void OnEnable()
    {
        // Visibility is checked before the text is set. Text is also rebuilt on every enable, so a
        // counter that changed while the panel was inactive shows up here.
        CheckVisibility();
        SetAndResizeText();
    }

    void setGUITextSize(GUIText guiText, int originalRatio, bool doCounterAdjustment = false)
    {
        if (!adjustTextSizeOnScale)
        {
            return;
        }

        // Half of the x scale's deviation from 1 is applied. For example, localScale.x = 2 gives
        // 1.5, and 0.5 gives 0.75.
        float scale = 1 + 0.5f * (transform.localScale.x - 1);
        if (doCounterAdjustment)
        {
            scale += (ExpectedStringSizeInCounter - guiText.text.Length) * GUI_SIZE_PER_CHAR;
        }

        AutoFontResize fontResize = guiText.GetComponent<AutoFontResize>();
        if (fontResize != null)
        {
            // The smaller of the computed scale and localScale.y is used. For example, original
            // 20, scale 1.5 and y 2 give (int)(20 / 1.5) = 13.
            fontResize.heightRatio = (int)(originalRatio / System.Math.Min(scale, transform.localScale.y));
        }
        else
        {
            Debug.LogWarning("fontResize not found");
        }
    }

    void HandleBonusEventAdded(CoinEventsManager.BonusEvents lBonusEventValue)
    {
        CheckVisibility();
    }

    void HandleIncBuyEventSubtracted(CoinEventsManager.IncBuyEvents eventValue, int counter)
    {
        if (eventValue == incBuyEventValue)
        {
            // Only events matching this panel's incBuyEventValue advance its counter.
            incrementalEventCounter = counter + 1;
        }
    }

    void CheckVisibility()
    {
        if (AutoCheckVisibility)
        {
            // CoinEventsManager decides from the bonus event alone. A false result deactivates
            // this whole GameObject. With AutoCheckVisibility off, visibility is left untouched.
            Show(CoinEventsManager.CheckVisibility(bonusEventValue));
        }
    }

    void Show(bool show)
    {
        if (gameObject != null)
        {
            gameObject.SetActive(show);
        }
    }
}
