/*
 * Scales the object to the largest origWidth:origHeight box that fits inside its starting
 * localScale, taken as a fraction of the screen. It recomputes on Start and on each ScreenResize
 * event.
 */
using UnityEngine;

public class AspectRatioMaintainer : MonoBehaviour {
    public float origWidth;
    public float origHeight;

     float initialGuiX;
     float initialGuiY;
    void Start () {
        // Captured once, so later resizes scale from the starting fractions, not the adjusted
        // ones.
        initialGuiX = transform.localScale.x;
        initialGuiY = transform.localScale.y;
        AdjustRatio();

        if (Welrinor.WelrinorSingleton<ScreenResize>.HasInstance)
            Welrinor.WelrinorSingleton<ScreenResize>.Instance.ScreenResized += HandleScreenResized;
	}

    void OnDestroy()
    {
        if (Welrinor.WelrinorSingleton<ScreenResize>.HasInstance)
            Welrinor.WelrinorSingleton<ScreenResize>.Instance.ScreenResized -= HandleScreenResized;
    }

    void HandleScreenResized()
    {
        AdjustRatio();
    }

    void AdjustRatio(){
        float sizeX = initialGuiX * Screen.width;
        float sizeY = initialGuiY * Screen.height;

        float scaleX = sizeX;
        float scaleY = sizeX*origHeight/origWidth;

        // The box is too tall, so it is fitted by height: on 1000x500 with start scale 1 and a 4:3
        // ratio, scaleY 750 drops to 500 and scaleX becomes about 667.
        if(scaleY > sizeY){
            scaleY = sizeY;
            scaleX = sizeY * origWidth / origHeight;
        }

        if (this != null && transform != null)
        {
            transform.localScale = new Vector3(scaleX / Screen.width, scaleY / Screen.height, transform.localScale.z);
        }
        
    }
}
