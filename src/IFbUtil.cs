using System.Collections.Generic;

// What FbUtil reports back to the controller that owns it.
public interface IFbUtil {
	// Facebook covers the game (a login or a dialog) and gives it back.
	void HideGame();
	void ShowGame();

	void LoginSuccess();
	void LoginFail(string error);

	void PlayerInfoSuccess(PlayerInfo info);
	void PlayerScoreSuccess(ScoreInfo info);
	void FriendsScoreSuccess(List<ScoreInfo> info);
	void PlayerAchievementsSuccess(List<AchievementInfo> info);
	void PlayerPermissionsSuccess(Permissions info);

	void PostScoreSuccess(bool success, int errorCode);
	void PostAchievementSuccess(bool success, int errorCode);
}
