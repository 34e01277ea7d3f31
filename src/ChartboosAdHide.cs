/*
 * Hides this object each frame while a Chartboost ad impression is visible.
 */
using UnityEngine;
using ChartboostSDK;

public class ChartboosAdHide : MonoBehaviour
{
    void Start()
    {
   
    }

    void Update()
    {
        gameObject.SetActive(!Chartboost.isImpressionVisible());
    }

}
