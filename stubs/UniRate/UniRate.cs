// Stand-in for the UniRate plug-in: counts uses and days in PlayerPrefs and decides when to ask the player to rate the app.
using System;
using System.Globalization;
using UnityEngine;

public class UniRate : MonoBehaviour
{
    const string UsesKey = "UNIRATE_USES_COUNT", FirstUseKey = "UNIRATE_FIRST_USE_DATE";
    const string RatedKey = "UNIRATE_RATED", RemindKey = "UNIRATE_REMIND_DATE";
    public const int UsesUntilPrompt = 10, DaysUntilPrompt = 3;
    public string storeUrl = "market://details?id=com.studio.example";

    static UniRate instance;

    public static UniRate Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("UniRate");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<UniRate>();
                if (!PlayerPrefs.HasKey(FirstUseKey)) PlayerPrefs.SetString(FirstUseKey, Stamp(DateTime.UtcNow));
                PlayerPrefs.SetInt(UsesKey, PlayerPrefs.GetInt(UsesKey, 0) + 1);
            }
            return instance;
        }
    }

    static string Stamp(DateTime t) { return t.ToString("o", CultureInfo.InvariantCulture); }

    static double DaysSince(string key)
    {
        DateTime t;
        if (!DateTime.TryParse(PlayerPrefs.GetString(key, ""), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out t)) return -1;
        return (DateTime.UtcNow - t.ToUniversalTime()).TotalDays;
    }

    public int usesCount { get { return PlayerPrefs.GetInt(UsesKey, 0); } }
    public float usedDays { get { return (float)Math.Max(0, DaysSince(FirstUseKey)); } }
    public float usesPerWeek { get { return usesCount * 7f / Math.Max(usedDays, 1f); } }

    public bool ShouldPromptForRating()
    {
        if (PlayerPrefs.GetInt(RatedKey, 0) == 1) return false;
        double remind = DaysSince(RemindKey);
        if (remind >= 0 && remind < 1) return false;
        return usesCount >= UsesUntilPrompt && usedDays >= DaysUntilPrompt;
    }

    public void UniRateUserWantRemind()
    {
        PlayerPrefs.SetString(RemindKey, Stamp(DateTime.UtcNow));
        Debug.Log("UniRate: remind later");
    }

    public void PromptIfNetworkAvailable()
    {
        // Only logs, and checks no network. The real UniRate shows a native rating dialog here.
        Debug.Log("UniRate: prompt: would you rate this app? (" + usesCount + " uses over " + (int)usedDays + " days)");
    }

    public void RateIfNetworkAvailable()
    {
        PlayerPrefs.SetInt(RatedKey, 1);
        Application.OpenURL(storeUrl);
    }
}
