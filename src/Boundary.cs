/*
 * Holds pixel dimensions of the road, screen, player and border, plus static world-space movement
 * bounds.
 */
using UnityEngine;

public class Boundary : MonoBehaviour{
    const float roadWidth = 386;
    const float roadHeight = 831;
    
	private float borderHeight = 1;
    private float borderWidth = 1;
    

	[HideInInspector]
	public static float xMin = -1.93f;
	[HideInInspector]
    public static float xMax = 1.93f;
	[HideInInspector]
    public static float yMin = -4.155f;
	[HideInInspector]
    public static float yMax = 4.155f;

    private class GameScreen
    {
        public const float Width = 576f;
        public const float Height = 1024f;
    }

    public class PlayerDimension {
        public const float Width = 90;
        public const float Height = 183;
    }

    private class BorderDimension
    {
        public const float Width = 100;
        public const float Height = 10;
    }
}
