/*
 * Scrolls an immediate-mode list of achievements with one-finger drags and keeps it moving after
 * release. Update turns touch deltas into scrollPosition and, on release, derives a velocity that
 * then decays over inertiaDuration seconds. OnGUI passes scrollPosition to the scroll view and
 * stores back whatever the view returns, so both methods share it every frame. FlipSpeed compares
 * positions kept across frames to spot a step that did not stick, and the motion then reverses.
 * The header shows the unlocked count against the total.
 */
using System;
using UnityEngine;

public class Achievements : LayoverPlane
{
	/// <summary>
	/// Seconds from release until inertia stops; the elapsed fraction of this is the Lerp factor on
	/// each frame.
	/// </summary>
	public float inertiaDuration = 3.0f;
	public Vector2 maxScrollVelocity = new Vector2(5000000.0f, 5000000.0f);
	/// <summary>
	/// Release speeds below this on an axis are zeroed, so a slow lift of the finger does not
	/// drift.
	/// </summary>
	public Vector2 minScrollVelocity = new Vector2(20.0f, 20.0f);
	public float flipSpeedRatio = 0.5f;
	
	private float minDeltaTime = 0.0001f;
	private float timeTouchPhaseEnded;
	private float prevTime;
	private Vector2 scrollPosition;
	private bool moved;
	private Vector2 scrollVelocity = Vector2.zero;
	private Vector2 preScrollPosition = Vector2.zero;
	private Vector2 preFrameScrollPosition = Vector2.zero;
	private float heightOfBground = 150.0f;
	private float marginTop = 20.0f;
	private float marginBottom = 20.0f;
	private float widthOfPic = 100.0f;
	private float heightOfPic = 100.0f;
	private float heightOfName = 40.0f;
	private float heightOfDescription = 30.0f;
	private float marginLeftImage = 40.0f;
	private float marginLeftText = 70.0f;

	private void OnEnable ()
	{
		base.OnEnable ();
		SetHeaders ();
	}

	private void Update ()
	{
		base.Update ();

		if (Input.touchCount == 1)
		{
			Touch touch = Input.touches[0];
			// Any single-finger contact cancels inertia that is still running.
			scrollVelocity = Vector2.zero;

			bool touchInsideList = IsTouchInsideList (touch.position);
			if (touch.phase == TouchPhase.Moved && touchInsideList)
			{
				moved = true;
				preScrollPosition = scrollPosition;
				// Touch y grows upward while GUI scroll y grows downward, so y is added and x
				// subtracted to keep the content under the finger.
				scrollPosition.x -= touch.deltaPosition.x;
				scrollPosition.y += touch.deltaPosition.y;
				prevTime = Time.time;
			}
			else if (touch.phase == TouchPhase.Ended && moved)
			{
				if (FlipSpeed ())
				{
					// When the last step did not stick, only this frame's change is used, scaled
					// by flipSpeedRatio.
					scrollVelocity = flipSpeedRatio * (scrollPosition - preFrameScrollPosition) / Mathf.Max (minDeltaTime, Time.deltaTime);
				}
				else
				{
					// A last drag of 30 px with the last Moved phase 0.05 s before release gives
					// 600 px/s; minDeltaTime keeps the divisor above zero.
					scrollVelocity = (scrollPosition - preScrollPosition) / Mathf.Max (minDeltaTime, (Time.time - prevTime));
				}
				
				// Each axis is clamped on its own: a magnitude above the max keeps its sign at the
				// max, and one below the min becomes 0.
				if (Mathf.Abs(scrollVelocity.x) > maxScrollVelocity.x)
				{
					scrollVelocity.x = Mathf.Sign(scrollVelocity.x) * maxScrollVelocity.x;
				}
				else if (Mathf.Abs(scrollVelocity.x) < minScrollVelocity.x)
				{
					scrollVelocity.x = 0.0f;
				}

				if (Mathf.Abs(scrollVelocity.y) > maxScrollVelocity.y)
				{
					scrollVelocity.y = Mathf.Sign(scrollVelocity.y) * maxScrollVelocity.y;
				}
				else if (Mathf.Abs(scrollVelocity.y) < minScrollVelocity.y)
				{
					scrollVelocity.y = 0.0f;
				}

				timeTouchPhaseEnded = Time.time;
			}
			else
			{
				// Any other phase, including a drag outside the list, clears moved, so a later
				// release starts no inertia.
				moved = false;
			}
		}
		else if (moved && scrollVelocity != Vector2.zero)
		{
			// Lerp acts on the already reduced velocity, so the decay compounds: 1.5 s after
			// release t is 0.5 and that frame halves the speed, and at 3 s t reaches 1 and the
			// motion ends.
			float t = (Time.time - timeTouchPhaseEnded) / inertiaDuration;

			scrollVelocity.x = Mathf.Lerp(scrollVelocity.x, 0.0f, t);
			scrollVelocity.y = Mathf.Lerp(scrollVelocity.y, 0.0f, t);
			// A step that did not stick, such as when the scroll view holds the position at an
			// edge, reverses the velocity scaled by flipSpeedRatio.
			if (FlipSpeed ())
			{
				scrollVelocity = - flipSpeedRatio * scrollVelocity;
			}

			preScrollPosition = scrollPosition;
			scrollPosition += scrollVelocity * Time.deltaTime;

			if (t >= 1.0f)
			{
				scrollVelocity = Vector2.zero;
				moved = false;
			}
		}

		// Saved after every change so that the next FlipSpeed can compare it with what OnGUI left.
		preFrameScrollPosition = scrollPosition;
	}

	private bool IsTouchInsideList (Vector2 touchPos)
	{
		// Touch positions start at the bottom-left and GUI rects at the top-left, so y is flipped
		// before the test.
		Vector2 screenCoords = new Vector2 (touchPos.x, Screen.height - touchPos.y);
		// pivot, width and height are treated as fractions of the screen.
		Rect scrollViewRect = new Rect ((pivot.x * Screen.width), (pivot.y * Screen.height), width * Screen.width, height * Screen.height);
		return scrollViewRect.Contains (screenCoords);
	}

	private bool FlipSpeed ()
	{
		// True when the position is back where the last step began, although that step had moved
		// it by the end of the previous Update.
		return (scrollPosition == preScrollPosition && preScrollPosition != preFrameScrollPosition);
	}
	
	private void SetHeaders()
	{
		heading = TextStrings.Achievements.AchievementsText;


		// Produces text such as "3 of 10", with the joining word taken from TextStrings.
		subHeading = ApplicationData.instance.CountUnlockedAchievements ().ToString () + " " + TextStrings.Achievements.OfText + " " + ApplicationData.instance.achievements.Count;
	}

	private void OnGUI ()
	{
		OnGUIStart ();

		scrollPosition = GUILayout.BeginScrollView (scrollPosition, GUI.skin.GetStyle ("scrollview"));

		// Each achievement becomes one fixed-height row with the image on the left and the name
		// and description on the right; every size is scaled by the inherited width and height
		// factors.
		foreach (Welrinor.Achievement achievement in ApplicationData.instance.achievements)
		{
			bool isUnlocked = ApplicationData.instance.IsAchievementUnlocked(achievement.url);
			GUILayout.BeginHorizontal (GUI.skin.GetStyle ("achievementWindow"), new GUILayoutOption[] {GUILayout.Height(heightOfBground * height)});
			GUILayout.Space (marginLeftImage * width);
			GUILayout.BeginVertical ();
			GUILayout.Space (marginTop * height);
			// The unlock state is looked up by url and picks the normal or the locked image.
			GUILayout.Box (isUnlocked ? achievement.image : achievement.lockedImage, GUI.skin.GetStyle ("boxImage"), new GUILayoutOption[]{GUILayout.Width (widthOfPic * width), GUILayout.Height (heightOfPic * height)});
			GUILayout.FlexibleSpace ();
			GUILayout.Space (marginBottom * height);
			GUILayout.EndVertical ();
			GUILayout.Space (marginLeftText * width);
			GUILayout.BeginVertical ();
			GUILayout.Space (marginTop * height);
			GUILayout.Label (achievement.name, GUI.skin.GetStyle ("subHeading"), new GUILayoutOption[] {GUILayout.MaxHeight (heightOfName * height)});
			GUILayout.FlexibleSpace ();
			GUILayout.Label (achievement.description, GUI.skin.GetStyle ("label"), new GUILayoutOption[] {GUILayout.MaxHeight (heightOfDescription * height)}); 
			GUILayout.Space (marginBottom * height);
			GUILayout.EndVertical ();
			GUILayout.FlexibleSpace ();
			GUILayout.EndHorizontal ();
		}
		GUILayout.EndScrollView ();
	
		OnGuiEnd ();
	}
}
