using UnityEngine;

public class WelrinorTime  {

    public static float getTime(bool timeScaleAgnostic = false)
    {
        // Agnostic time is real time, which the time scale does not stop or slow.
        return timeScaleAgnostic ? Time.realtimeSinceStartup : Time.time;
    }
}
