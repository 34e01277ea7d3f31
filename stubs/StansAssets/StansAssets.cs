// Stand-in for Stan's Assets plug-ins: SA_Singleton, ImmersiveMode, Ultimate Mobile game service and local notifications.
using System.Collections.Generic;
using UnityEngine;

public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T _instance;

    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (T)Object.FindObjectOfType(typeof(T));
                if (_instance == null) _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                Object.DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }
}

public class ImmersiveMode : SA_Singleton<ImmersiveMode>
{
    /// <summary>
    /// Only logs. The real plug-in switches Android's immersive full-screen mode.
    /// </summary>
    public void EnableImmersiveMode() { Debug.Log("ImmersiveMode: immersive mode enabled"); }
}

public class UM_GameServiceManager : SA_Singleton<UM_GameServiceManager>
{
    public readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();

    /// <summary>
    /// The best score is kept in memory and nothing leaves the process. The real service submits it
    /// to the platform's leaderboards.
    /// </summary>
    public void SubmitScore(string leaderboardId, long score)
    {
        long best;
        if (!bestScores.TryGetValue(leaderboardId, out best) || score > best) bestScores[leaderboardId] = score;
        Debug.Log("GameService: score " + score + " submitted to " + leaderboardId);
    }

    public void ShowLeaderBoardUI(string leaderboardId)
    {
        long best;
        Debug.Log("GameService: leaderboard " + leaderboardId + ", best score "
            + (bestScores.TryGetValue(leaderboardId, out best) ? best.ToString() : "none"));
    }
}

public class UM_NotificationController : SA_Singleton<UM_NotificationController>
{
    public class Notification
    {
        public int id, seconds;
        public string title, message;
    }

    public readonly List<Notification> scheduled = new List<Notification>();
    int lastId;

    public int ScheduleLocalNotification(string title, string message, int seconds)
    {
        var n = new Notification { id = ++lastId, title = title, message = message, seconds = seconds };
        scheduled.Add(n);
        Debug.Log("Notification " + n.id + " in " + seconds + " s: " + title + ": " + message);
        return n.id;
    }

    public void CancelAllLocalNotifications()
    {
        scheduled.Clear();
        Debug.Log("Notifications: all cancelled");
    }
}
