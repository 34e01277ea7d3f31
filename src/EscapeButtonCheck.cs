/*
 * Reports the Escape key at most once per 1.5 seconds of real time: if pressed at 10.0 it returns
 * true, then false until after 11.5.
 */
using UnityEngine;

public class EscapeButtonCheck {

    private static volatile float blockTillTime = 0;
    private const float minEscapeGap = 1.5f;


    public static bool IsEscape() {
        if(IsBackButtonPressed()) {
            if(Time.realtimeSinceStartup > blockTillTime) {
                blockTillTime = Time.realtimeSinceStartup + minEscapeGap;
                return true;
            }
        }

        return false;
    }

    static bool IsBackButtonPressed() {
        if(Input.GetKey(KeyCode.Escape)) return true;

        return false;
    }
}
