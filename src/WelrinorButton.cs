/*
 * Makes a touch button from a GUITexture. Update passes each touch start and end to
 * SomeGuiElementPressed, whose hit test shows the hover texture on press. A release inside the
 * button sends methodName to reciever, and a release outside restores the normal texture. After
 * each accepted release the button can ignore releases for disableTime, measured in real or game
 * time as timeScaleAgnostic sets. An optional aspect lock rescales the width from the height on
 * enable, or on every OnGUI when onGui is set.
 */
using UnityEngine;
using System;

public class WelrinorButton : MonoBehaviour
{

    /// <summary>
    /// The time after which ButtonUp accepts releases again.
    /// </summary>
    private float enableTime;
    private bool pressed;
    private bool isDisabled;
    private Vector3 initialLocalPosition;
    public GameObject reciever;
    public string methodName;
    public Texture normal;
    public Texture hover;
    public bool timeScaleAgnostic = true;
    public bool autoDisable = true;
    public float disableTime = 1f;
    public bool lockAspectRatio;
    public float widthToHeight;
    public bool onGui;
    public bool startFromTopLeft;
    private Boundary buttonBoundary = new Boundary(); 
    public GUITexture myGuiTexture;

    void Awake()
    {
        // The start position is saved before AdjustWidth moves the button, so every adjustment
        // starts from the same origin.
        initialLocalPosition = transform.localPosition;   
    }

    void OnEnable()
    {

        if (normal != null)
        {
            myGuiTexture.texture = normal;
        }
        pressed = false;
        isDisabled = false;
        // With enableTime set to now and isDisabled false, the first release after enabling is
        // accepted.
        enableTime = WelrinorTime.getTime(timeScaleAgnostic);

        AdjustWidth();
    }
    
    void Update()
    {
        for (int i = 0; i < Input.touchCount; ++i)
        {
            // A touch that starts and ends in the same frame is handled as both a press and a
            // release.
            if (Input.GetTouch(i).phase.Equals(TouchPhase.Began))
            {
                SomeGuiElementPressed(Input.GetTouch(i).position, true);
            }
            if (Input.GetTouch(i).phase.Equals(TouchPhase.Ended))
            {
                SomeGuiElementPressed(Input.GetTouch(i).position, false);
            }
        }
    }

    void FingerIsUp()
    {
        if (!pressed)
        {
            return;
        }
        pressed = false;
        if (normal != null)
        {
            myGuiTexture.texture = normal;
        }

    }


    void ButtonUp()
    {
        // Example with disableTime 1: a release at 5.0 sets enableTime to 6.0. A release at 5.5 is
        // ignored, and one at 6.2 is accepted. A release counts even without an earlier press on
        // the button.
        if (WelrinorTime.getTime(timeScaleAgnostic) > enableTime)
        {
            isDisabled = false;
        }
        if (isDisabled)
        {
            return;
        }

        if (autoDisable)
        {
            isDisabled = true;
            enableTime = WelrinorTime.getTime(timeScaleAgnostic) + disableTime;
        }

        Debug.Log("getButtonBoundary:" + getButtonBoundary());

        if (reciever != null && !string.IsNullOrEmpty(methodName))
        {
            reciever.SendMessage(methodName);
        }
        
    }

    void ButtonDown()
    {      
        pressed = true;
        if (hover != null)
        {
            myGuiTexture.texture = hover;
        }
    }

    void SomeGuiElementPressed(Vector2 position, bool down = false)
    {
        // A touch that starts outside is ignored, while one that ends outside clears the hover
        // state.
        if (myGuiTexture.HitTest(position))
        {
            if (down)
            {
                ButtonDown();
            }
            else
            {
                ButtonUp();
            }
        }
        else if (!down)
        {
            FingerIsUp();
        }
    }

    public Boundary getButtonBoundary()
    {
        // The same Boundary instance is refilled on every call, so a result a caller keeps changes
        // on the next call.
        buttonBoundary.xMin = transform.localPosition.x - transform.localScale.x / 2f;
        buttonBoundary.xMax = transform.localPosition.x + transform.localScale.x / 2f;
        buttonBoundary.yMin = transform.localPosition.y - transform.localScale.y / 2f;
        buttonBoundary.yMax = transform.localPosition.y + transform.localScale.y / 2f;
        return buttonBoundary;
    }

    void OnGUI()
    {
        if (onGui)
        {
            AdjustWidth();
        }
    }

    private void AdjustWidth()
    {
        if (lockAspectRatio)
        {
            // Example on an 800x480 screen with scale.y 0.1 and widthToHeight 2: the height is 48
            // px, the desired width is 96 px, and scale.x becomes 96/800 = 0.12.
            float myHeight = transform.localScale.y * Screen.height;
            float desiredWidth = myHeight * widthToHeight;
            transform.localScale = new Vector3(desiredWidth / Screen.width, transform.localScale.y, transform.localScale.z);
            if (startFromTopLeft)
            {
                // The saved position becomes the corner with the smallest x and y, because the
                // center is moved by half the scale on each axis.
                transform.localPosition = new Vector3(initialLocalPosition.x + (transform.localScale.x / 2f), 
                    initialLocalPosition.y + (transform.localScale.y / 2f), 
                    initialLocalPosition.z);

            }
            else
            {
                transform.localPosition = initialLocalPosition;
            }
        }
    }

    public class Boundary
    {
        public float xMin;
        public float xMax;
        public float yMin;
        public float yMax;

        public override String ToString()
        {
            return string.Format("[Boundary] {0}:{1} , {2}:{3}", xMin, xMax, yMin, yMax);
        }

    }
}
