using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

// Keeps the player's coins (encrypted in the prefs) and tells the coin panels of every change.
public class CoinManager : MonoBehaviour {
	public delegate void NumCoinsChangedDelegate();
	public delegate void BonusEventAddedDelegate(CoinEventsManager.BonusEvents bonusEvent);
	public delegate void IncBuyEventSubtractedDelegate(CoinEventsManager.IncBuyEvents incBuyEvent, int counter);

	public event NumCoinsChangedDelegate NumCoinsChanged;
	public event BonusEventAddedDelegate BonusEventAdded;
	public event IncBuyEventSubtractedDelegate IncBuyEventSubtracted;

	public static CoinManager instance;

	void Awake() {
		if(instance) {
			DestroyImmediate(gameObject);
		}
		else {
			DontDestroyOnLoad(gameObject);
			instance = this;
		}
	}

	void OnLevelWasLoaded(int level) {
		// The start bonus scene: the bonus is earned as soon as it shows.
		if(level == ApplicationData.BONUS_LEVEL) {
			AddBonusEvent(CoinEventsManager.BonusEvents.StartBonus);
		}
	}

	public int GetCoins() {
		return ObscuredPrefs.GetInt(ApplicationData.LOCAL_NUM_COINS_KEY, 0);
	}

	public void Add(int numCoins) {
		ObscuredPrefs.SetInt(ApplicationData.LOCAL_NUM_COINS_KEY, GetCoins() + numCoins);
		if(NumCoinsChanged != null) {
			NumCoinsChanged();
		}
	}

	// Earns the bonus when it is due; None earns nothing and only lets the bonus panels check themselves again.
	public void AddBonusEvent(CoinEventsManager.BonusEvents bonusEvent) {
		if(bonusEvent != CoinEventsManager.BonusEvents.None && CoinEventsManager.CheckVisibility(bonusEvent)) {
			CoinEventsManager.RecordBonusEvent(bonusEvent);
			Add(CoinEventsManager.BonusEventInfo[(int)bonusEvent].numCoins);
		}
		if(BonusEventAdded != null) {
			BonusEventAdded(bonusEvent);
		}
	}

	public int GetIncEventCoinValue(CoinEventsManager.IncBuyEvents incBuyEvent, int counter) {
		return CoinEventsManager.IncBuyEventInfo[(int)incBuyEvent].getCoins(counter);
	}

	// Pays for step counter of incBuyEvent; false, and nothing taken, when the coins are too few.
	public bool SubtractIncBuyEvent(CoinEventsManager.IncBuyEvents incBuyEvent, int counter) {
		int price = GetIncEventCoinValue(incBuyEvent, counter);
		if(GetCoins() < price) {
			return false;
		}
		Add(-price);
		if(IncBuyEventSubtracted != null) {
			IncBuyEventSubtracted(incBuyEvent, counter);
		}
		return true;
	}
}
