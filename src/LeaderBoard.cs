/*
 * Shows a horizontally scrolling row of player cards (rank, picture, name, score) in an IMGUI area
 * scaled from a 576x1024 virtual layout. SetData supplies the real scores and the player's rank
 * and requests profile pictures. OnGUI draws the real scores first, then pads the row with
 * built-in placeholder entries until the rank counter passes 7. Update drives touch scrolling:
 * drags inside the panel move scrollPosition directly, and a release turns the last step into a
 * velocity. That velocity then decays over inertiaDuration. OnGUI writes scrollPosition back from
 * the scroll view each frame.
 */
using UnityEngine;
using System.Collections.Generic; 

[ExecuteInEditMode]
public class LeaderBoard: MonoBehaviour {
	public Texture2D crown;
	/// <summary>
	/// Number of cards meant to fit across the panel; SetData raises values below 1 to 1.
	/// </summary>
	public int numPlayersInView;
	private int picWidth = 70;
	private int picHeight = 70;
	/// <summary>
	/// Frame boxes are drawn 2% larger than the picture: 70 * 1.02 = 71.4.
	/// </summary>
	private float pictureFrameWidth = 1.02f;
	public float width;
	public float height;
	public Vector2 pivot;
	public GUISkin mySkin;
	List<ScoreInfo> scores = new List<ScoreInfo>();
	List<ScoreInfo> dummyScores = new List<ScoreInfo>();
	private int playerRank = 0;
	private DownloadLib imageLib;
	private int minPlayerColumnWidth = 140;
	private int MAX_CHAR_NAME = 10;
	/// <summary>
	/// Placeholders are drawn only while the rank counter is at most 7, so they stop the row at 8
	/// cards. For example, 3 real scores leave rank 3, and five placeholders are drawn at ranks 3
	/// to 7. With no real scores, all six are drawn.
	/// </summary>
	private const int MAX_TOTAL_DUMMY_FILL = 7;
	float crownDimension = 40f;
	private int margin = 3;
	private float aHeight;
	private float aWidth;
	private Vector2 aPivot;
	
	private float vWidth = 576;
	private float vHeight = 1024;

	// scroll code
	public float inertiaDuration = 3f; // in seconds
	/// <summary>
	/// Release speeds are capped at the max and zeroed below the min, in pixels per second.
	/// </summary>
	public Vector2 maxScrollVelocity = new Vector2(5000000.0f, 5000000.0f);
	public Vector2 minScrollVelocity = new Vector2(20.0f, 20.0f);
	/// <summary>
	/// Fraction of speed kept when the motion reverses after a step is undone.
	/// </summary>
	public float flipSpeedRatio = 0.5f;
	
	private Vector2 scrollVelocity = Vector2.zero;
	private Vector2 scrollPosition = Vector2.zero; // also updated based on touch
	private Vector2 preScrollPosition = Vector2.zero;
	private Vector2 preFrameScrollPosition = Vector2.zero;
	private float minDeltaTime = 0.0001f; // to avoid weirdly yet valid high scroll velocity if deltaTime are low
	private bool moved;
	
	//track to see if need need to scroll
	private float timeTouchPhaseEnded;
	
	//track previous time, get delta time by currentTime - previousTime
	private float prevTime;

	#region Monobehaviors
	// Use this for initialization
	void Start () 
	{
		// These are in screen pixels; OnGUI recomputes all three in virtual units before drawing.
		aWidth = width * Screen.width;
		aHeight = height * Screen.height;
		aPivot = new Vector2 (pivot.x * Screen.width, pivot.y * Screen.height);
		imageLib = new DownloadLib(this, null);
		PopulateDummyData();

	}

	private void PopulateDummyData()
	{
		string TEST_GAME_ID = TextStrings.GameNameText;
		string DUMMY_TYPE = "dummy type";
		dummyScores = new List<ScoreInfo>();
		dummyScores.Add(new ScoreInfo (TextStrings.DummyNames.Female1, "girl1", TEST_GAME_ID, FB.AppId, 60, DUMMY_TYPE));
		dummyScores.Add(new ScoreInfo (TextStrings.DummyNames.Male1,   "male1", TEST_GAME_ID, FB.AppId, 50, DUMMY_TYPE));
		dummyScores.Add(new ScoreInfo (TextStrings.DummyNames.Female2, "cat2",  TEST_GAME_ID, FB.AppId, 40, DUMMY_TYPE));
		dummyScores.Add(new ScoreInfo (TextStrings.DummyNames.Male2,   "man",   TEST_GAME_ID, FB.AppId, 30, DUMMY_TYPE));
		dummyScores.Add(new ScoreInfo (TextStrings.DummyNames.Female3, "dog1",  TEST_GAME_ID, FB.AppId, 20, DUMMY_TYPE));
		dummyScores.Add(new ScoreInfo (TextStrings.DummyNames.Male3,   "boy2",  TEST_GAME_ID, FB.AppId, 10, DUMMY_TYPE));

		foreach (ScoreInfo score in dummyScores) 
		{
			// Resources.Load returns null when no Texture2D of that name is in a Resources folder.
			Texture2D profile = Resources.Load<Texture2D>(score.id);
			score.SetProfilePic(profile);
		}
	}

	public void SetData(List<ScoreInfo> scores, int playerRank)
	{
		// The caller's list is kept by reference, not copied.
		this.scores = scores;
		this.playerRank = playerRank;
		FillFriendsPic();
		if(numPlayersInView < 1) {
			numPlayersInView = 1;
		}
	}

	void Update()
	{	
		if(Input.touchCount == 1)
		{
			Touch touch = Input.touches[0];		
			// Any single touch stops ongoing inertia.
			scrollVelocity = Vector2.zero;
			bool isTouchInsideList = IsTouchInsideList(touch.position);	
				
			if(touch.phase == TouchPhase.Moved && isTouchInsideList)
			{
				moved = true;
				preScrollPosition = scrollPosition;
				// Subtracting the delta moves the content with the finger; dragging left raises
				// scroll x.
				scrollPosition -= touch.deltaPosition;					
				// Marks the time of the last step, so the release velocity divides by the time
				// since that step.
				prevTime = Time.time;
			}
			else if(touch.phase == TouchPhase.Ended && moved)
			{
				// See FlipSpeed: the last drag step was undone by the scroll view, so the velocity
				// points back from the edge.
				if(FlipSpeed()) 
				{
					// Uses the change since the end of the previous Update, scaled by
					// flipSpeedRatio, over one frame's time.
					scrollVelocity = flipSpeedRatio*(scrollPosition - preFrameScrollPosition)/
						Mathf.Max(minDeltaTime, Time.deltaTime);
				}
				else
				{
					// Last drag step over the time since it; for example, 30 px in 0.02 s gives
					// 1500 px/s.
					scrollVelocity = (scrollPosition - preScrollPosition)/
						Mathf.Max(minDeltaTime, (Time.time - prevTime)); // get rid of the "start delay" on touch deltaPosition
				}
					
				// cap scroll velocity
				if(Mathf.Abs(scrollVelocity.x) > maxScrollVelocity.x)
				{
					scrollVelocity.x = Mathf.Sign(scrollVelocity.x) * maxScrollVelocity.x;
				}
				else if(Mathf.Abs(scrollVelocity.x) < minScrollVelocity.x) 
				{
					scrollVelocity.x = 0;
				}
				if(Mathf.Abs(scrollVelocity.y) > maxScrollVelocity.y)
				{
					scrollVelocity.y = Mathf.Sign(scrollVelocity.y) * maxScrollVelocity.y;
				}
				else if(Mathf.Abs(scrollVelocity.y) < minScrollVelocity.y)
				{
					scrollVelocity.y = 0;
				}

				timeTouchPhaseEnded = Time.time;
			} 
			else 
			{
				// Other phases, or a move outside the list, clear moved, so no inertia follows.
				moved = false;
			}
		} 
		else if(moved && scrollVelocity != Vector2.zero) 
		{
			// t grows from 0 at release to 1 after inertiaDuration. The Lerp is applied to the
			// current velocity each frame, so decay compounds; at t = 0.5 each frame halves the
			// speed.
			float t = (Time.time - timeTouchPhaseEnded) / inertiaDuration;
			scrollVelocity.x = Mathf.Lerp(scrollVelocity.x, 0, t);
			scrollVelocity.y = Mathf.Lerp(scrollVelocity.y, 0, t);
			
			// flip direction
			if(FlipSpeed()) {
				// Reverses and scales the speed when the last inertia step was undone by the
				// scroll view.
				scrollVelocity = -flipSpeedRatio*scrollVelocity;
			}	
			
			preScrollPosition = scrollPosition;
			scrollPosition += (scrollVelocity * Time.deltaTime);
			
			// Inertia ends once the full duration has passed.
			if(t >= 1){
				scrollVelocity = Vector2.zero;
				moved = false;
			}
		}

		// Kept for FlipSpeed in the next Update, after OnGUI may have changed scrollPosition.
		preFrameScrollPosition = scrollPosition;

	}

	private bool IsTouchInsideList(Vector2 touchPos) {
		Vector2 touchPos_flippedY = new Vector2(touchPos.x, Screen.height - touchPos.y);
			
		float aNewPivotX = pivot.x * Screen.width;
		float aNewPivotY = pivot.y * Screen.height;
			
		Rect myRect = new Rect(aNewPivotX, aNewPivotY, width*Screen.width, height*Screen.height);
		return (myRect.Contains(touchPos_flippedY));
	}

	private bool FlipSpeed() {
		// True when scrollPosition is back at its value before the last step, while the value
		// stored at the end of the last Update differs. This means the step was undone in between,
		// as when the scroll view returns another position.
		return (scrollPosition == preScrollPosition && preScrollPosition != preFrameScrollPosition);
	}

	private void FillFriendsPic()
	{
		foreach(ScoreInfo score in scores)
		{
			Texture2D profilePic = new Texture2D(picWidth, picHeight, TextureFormat.ARGB32, false);
			// Requests a square picture matching picWidth x picHeight from the Graph API.
			string url = string.Format(@"https://graph.facebook.com/{0}/picture?width={1}&height={2}", score.id, picWidth, picHeight);
			imageLib.DownloadImageAsync(url, profilePic);
			if(profilePic == null)
			{
				continue;
			}
			score.SetProfilePic (profilePic);
		}
	}

	/// <summary>
	/// Takes a zero-based rank, draws one card and returns rank + 1. Rank 0 shows the crown when
	/// one is set; otherwise the label is "#" plus the one-based rank. For example, rank 2 shows
	/// "#3" and returns 3.
	/// </summary>
	private int DrawScoreInfo(ScoreInfo score, int rank, float perPlayerDisplayWidth)
	{
		GUILayout.BeginVertical(GUILayout.Width(perPlayerDisplayWidth));
		if(rank == 0 && crown != null)
		{
			GUILayout.Box (crown, GUI.skin.GetStyle("boxImage"), 
				GUILayout.Width (picWidth * pictureFrameWidth), GUILayout.Height (crownDimension), GUILayout.MaxHeight(crownDimension));
			++rank;
		}
		else
		{
			GUILayout.Box ("#"+(++rank).ToString(), GUI.skin.GetStyle("boxImage"),
			               GUILayout.Width (picWidth * pictureFrameWidth), GUILayout.Height (crownDimension), GUILayout.MaxHeight(crownDimension));
		}
		Texture2D profilePic = score.GetProfilePic();
		if(profilePic != null)
		{
			GUILayout.Box (profilePic, GUI.skin.GetStyle ("boxFrameImage"), 
				GUILayout.Width (picWidth * pictureFrameWidth), GUILayout.Height (picHeight * pictureFrameWidth));
		}
		GUILayout.Space(margin);
		// Names are cut to MAX_CHAR_NAME (10) characters.
		GUILayout.Label(Utility.Truncate(score.name, MAX_CHAR_NAME), GUI.skin.GetStyle("label"), GUILayout.Width(perPlayerDisplayWidth));
		GUILayout.Space(margin);
		GUILayout.Label(TextStrings.MainMenu.LeaderboardScoreText + score.score, GUI.skin.GetStyle("label"), GUILayout.Width(perPlayerDisplayWidth));
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		return rank;
	}

	void OnGUI()
	{
		// Nothing is drawn while a toast is showing.
		if(Toast.isVisible()) 
		{
			return;
		}
		Matrix4x4 oldMatrix = GUI.matrix;
		GUISkin oldSkin = GUI.skin;
		int oldDepth = GUI.depth;
		GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, new Vector3 (Screen.width / vWidth, Screen.height / vHeight, 1f)); 
		if(mySkin != null) {
			GUI.skin = mySkin;
		}
		// Lower GUI.depth values draw on top, so this sits beneath GUI drawn with smaller depths.
		GUI.depth = 3;

		aWidth = width * vWidth;
		aHeight = height * vHeight;
		aPivot = new Vector2(pivot.x * vWidth, pivot.y * vHeight);
		GUILayout.BeginArea(new Rect(aPivot.x, aPivot.y, aWidth, aHeight),GUI.skin.GetStyle("window"));
		GUILayout.BeginVertical();
		GUILayout.Space(margin);
		// A playerRank of 0, the initial value or as passed to SetData, shows the login text
		// instead of a rank.
		if(playerRank == 0) 
		{
			GUILayout.Label(TextStrings.MainMenu.LeaderboardLoginText, GUI.skin.GetStyle("labelLarge"));
		}
		else
		{
			GUILayout.Label(TextStrings.MainMenu.LeaderboardRankText + playerRank, GUI.skin.GetStyle("labelLarger"));
		}
		GUILayout.Space(margin);
		// The returned position is stored so touch scrolling in Update and the scroll view share
		// one value.
		scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUI.skin.GetStyle("scrollview"));
		GUILayout.BeginHorizontal();
		int rank = 0;

		// For example, aWidth 576 with 3 players gives 192; with 5 players, 115.2 is raised to
		// 140.
		float perPlayerDisplayWidth = Mathf.Max(aWidth/numPlayersInView, minPlayerColumnWidth);
		foreach(ScoreInfo score in scores)
		{
			rank = DrawScoreInfo(score, rank, perPlayerDisplayWidth);
		}
		foreach(ScoreInfo dscore in dummyScores)
		{
			if(rank > MAX_TOTAL_DUMMY_FILL) {
				break;
			}
			rank = DrawScoreInfo(dscore, rank, perPlayerDisplayWidth);
		}

		GUILayout.EndHorizontal();
		GUILayout.EndScrollView();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		GUI.matrix = oldMatrix;
		GUI.skin = oldSkin;
		GUI.depth = oldDepth;
	}
	#endregion
}
