/*
 * Pins a sprite's world X to the left screen edge, measured on a 1024-pixel-high game at 100
 * pixels per unit, plus an optional offset on narrow screens. Start and each ScreenResize event
 * recompute the target X through AdjustPosition. When the animation flag is set, Update instead
 * slides X from xMin to that target over animationTime seconds of real time.
 */
using UnityEngine;
[ExecuteInEditMode]
public class AlightLeft : MonoBehaviour{
    const float GAME_HEIGHT = 1024;
    const float UNIT_TO_PIXEL = 100;

    public float WidthCuttoff = 590f;
    public float PixelOffsetOnNarrow;
    public float xMin = -8f;


    // Animation show from left
    public bool ShowAnimationFromLeft = false;
    public float animationTime = 5f;

    private float pixelOffset;

    float finalPosX;
    private float startTime;

    float SpriteWidth = 534f;

    void Start(){
        SpriteWidth = GetComponent<SpriteRenderer>().sprite.rect.width;
        AdjustPosition();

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
        AdjustPosition();
    }

    void AdjustPosition()
    {
        AddOffsetOnNarrowRatio();

        float unityGameWidth = CalculateUnityWidth(GAME_HEIGHT);
        // Half the width in units, negated: a 1920x1080 screen gives 1024*1920/1080 ≈ 1820 pixels,
        // so the edge sits at about -9.10.
        float leftEdgeX = -unityGameWidth / (2 * UNIT_TO_PIXEL);
        finalPosX = leftEdgeX + pixelOffset / UNIT_TO_PIXEL;
        transform.position = new Vector3(finalPosX, transform.position.y, transform.position.z);
    }

    void OnEnable()
    {
        if (ShowAnimationFromLeft)
        {
            startTime = Time.realtimeSinceStartup;
        }
    }

    void Update() {
        if (ShowAnimationFromLeft)
        {
            // Lerp clamps its fraction to 1, so once animationTime has passed the sprite rests at
            // finalPosX.
            transform.position = new Vector3(Mathf.Lerp(xMin , finalPosX, (Time.realtimeSinceStartup - startTime) / animationTime), transform.position.y, transform.position.z);
        }
        

    }

    void AddOffsetOnNarrowRatio()
    {
        pixelOffset = 0f;
        float unityGameWidth = CalculateUnityWidth(GAME_HEIGHT);
        // A 576x1024 screen yields exactly 576, under the default 590 cutoff, so the narrow offset
        // applies.
        if (unityGameWidth < WidthCuttoff)
        {
            pixelOffset = PixelOffsetOnNarrow;
        }
    }

	public float CalculateUnityWidth(float myHeight = GAME_HEIGHT)
    {
        return myHeight * Screen.width / Screen.height;
    }
	
}
