using UnityEngine;

public class WelrinorTime  {

    public static float getTime(bool timeScaleAgnostic = false)
    {
        // Agnostic time restarts at each level load.
        return timeScaleAgnostic ? Time.timeSinceLevelLoad : Time.time;
    }
}
