/*
 * Holds one score entry: player name and id, app name and id, the score and its type, as parsed by
 * GetAllScores and GetScoreByAppId. These are readonly; only the profile picture can change,
 * starting null and set later through SetProfilePic.
 */
using System;
using UnityEngine;

public class ScoreInfo {
    public readonly string name;
    public readonly string id;
    public readonly string appName;
    public readonly string appId;
    public readonly long score;
    public readonly string type;

    private Texture2D profilePic;

	/// <summary>
	/// Empty entry with score 0, returned when no score matches this app.
	/// </summary>
	public  ScoreInfo() {
		name       = String.Empty;
		id         = String.Empty;
		appName    = String.Empty;
		appId      = String.Empty;
		score      = 0;
		type       = String.Empty;
		profilePic = null;
	}

    public ScoreInfo(string name, string id, string appName, string appId, long score, string type) {
        this.name = name;
        this.id = id;
        this.appName = appName;
        this.appId = appId;
        this.score = score;
        this.type = type;
        this.profilePic = null;
    }

    public void SetProfilePic(Texture2D profilePic) {
        this.profilePic = profilePic;
    }

    public Texture2D GetProfilePic() {
        return profilePic;
    }

    public override string ToString() {
        return string.Format("[Name: {0}], [Id: {1}], [AppName: {2}], [AppId: {3}], [Score: {4}], [Type: {5}]"
            , this.name, this.id, this.appName, this.appId, this.score, this.type
            );
    }
}
