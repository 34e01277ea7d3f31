using UnityEngine;

/// <summary>
/// Screen resize.
/// Contains event to call all listeners when the devices screen is resized 
/// e.g when going from portrait to landscape.
/// </summary>
[ExecuteInEditMode]
public class ScreenResize : Welrinor.WelrinorSingleton<ScreenResize> {

    float screenHeight;
    float screenWidth;

    // Delegate this will be used as the event handler 
    public delegate void ScreenResizedDelegate();

    // Raises ScreenResized when the screen's size changes (not at the first frame).
    void Update()
    {
        if (screenWidth == Screen.width && screenHeight == Screen.height)
        {
            return;
        }
        bool resized = screenWidth > 0;
        screenWidth = Screen.width;
        screenHeight = Screen.height;
        if (resized && ScreenResized != null)
        {
            ScreenResized();
        }
    }

    #region SCREEN RESIZED EVENT
    // keep a reference to the delegate
    // and destroy it on destroy
    void OnDestroy()
    {
        base.OnDestroy();

        // unsubscribe all delegates 
        if (ScreenResized != null)
        {

            // Each handler is removed and the event is then nulled, so the destroyed singleton
            // holds no references to subscribers.
            foreach (ScreenResizedDelegate del in ScreenResized.GetInvocationList())
            {
                ScreenResized -= del;
            }
                
            ScreenResized = null;
        }
    }

    // Event hook to notify subscribers that the screen size has changed 
    public event ScreenResizedDelegate ScreenResized;
    #endregion
}
