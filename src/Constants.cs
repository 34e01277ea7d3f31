public class Constants {

	// Defaults; the downloaded config (ApplicationData.TextDownloaded) may change them.
	public class Config {
		public static bool FB_POST_PHOTO_ENABLED = false;
		public static int CHARTBOOST_WEIGHTAGE = 50;
		public static int UPSIGHT_WEIGHTAGE = 50;
		// Sessions before interstitials show on the main menu and after a death.
		public static int MAIN_MENU = 2;
		public static int CONTINUE = 2;
		public static bool MORE_APPS = true;
	}

	public class Coins {
		// The price of each continue in a round; there are as many continues as prices.
		public static readonly int[] CONTINUE_UNIT = new int[] { 500, 1000, 2000 };
	}

	public class Boundary {
		public const float Y_MIN = -4.105f;
		// In drag mode the finger is under the car, so the car stays higher to keep the finger on the road.
		public const float DRAG_OFFSET = 1.098f;

		public static float getYMinDragAdjusted() {
			if(ApplicationData.instance != null && ApplicationData.instance.userSetting.useDrag)
				return Y_MIN + DRAG_OFFSET;
			return Y_MIN;
		}
	}

	// Read at use, so they follow the language TextStrings was initialized with.
	public class Facebook {
		public static string POST_TITLE_WINNER { get { return TextStrings.Facebook.PostTitleWinner; } }
		public static string POST_TITLE_RUNNER { get { return TextStrings.Facebook.PostTitleRunner; } }
		public static string POST_TITLE_LOSER { get { return TextStrings.Facebook.PostTitleLoser; } }
		public static string POST_DESCRIPTION { get { return TextStrings.Facebook.PostDescription; } }
		public static string POST_CAPTION { get { return TextStrings.GameNameText; } }
		public static string INVITE_TITLE { get { return TextStrings.GameNameText; } }
	}

	public class Keys {
		public class JsonKeys {
			public const string IOS = "ios";
		}
	}
}
