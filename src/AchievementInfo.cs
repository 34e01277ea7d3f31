/*
 * Holds one achievement record as parsed by GetAchievements: the record id, the player's name and
 * id, the app's name and id, and the achievement's id, URL, type and title. Every field is
 * readonly and set once by a constructor, and the parameterless one leaves every field an empty
 * string.
 */
using System;

public class AchievementInfo {
	public readonly string instanceId;
    public readonly string name;
    public readonly string id;
    public readonly string appName;
    public readonly string appId;
    public readonly string achievementId;
    public readonly string achievementUrl;
    public readonly string achievementType;
    public readonly string achievementTitle;


    public AchievementInfo() {
		instanceId = String.Empty;
        name = string.Empty;
        id = string.Empty;
        appName = string.Empty;
        appId = string.Empty;
        achievementId = string.Empty;
        achievementUrl = string.Empty;
        achievementType = string.Empty;
        achievementTitle = string.Empty;
    }

    /// <summary>
    /// Arguments map from one response entry: instanceId comes from the entry's id, name and id
    /// from its "from" object, appName and appId from "application", and the last four from
    /// data.achievement.
    /// </summary>
    public AchievementInfo(string instanceId, string name, string id, string appName, string appId, string achievementId,
                            string achievementUrl, string achievementType, string achievementTitle) {
		this.instanceId = instanceId;
        this.name = name;
        this.id = id;
        this.appName = appName;
        this.appId = appId;
        this.achievementId = achievementId;
        this.achievementUrl = achievementUrl;
        this.achievementType = achievementType;
        this.achievementTitle = achievementTitle;
    }

    public override string ToString() {
        return string.Format("[InstanceId: {0}] [Name: {1}], [Id: {2}], [AppName: {3}], [AppId: {4}],[AchievementId: {5}], [AchievementUrl: {6}], [AchievementType: {7}], [AchievementTitle: {8}]"
            , this.instanceId, this.name, this.id, this.appName, this.appId, this.achievementId, 
			this.achievementUrl, this.achievementType, this.achievementTitle
            );
    }
}
