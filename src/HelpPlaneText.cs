/*
 * Each time the object is enabled, the help overlay's move and switch texts and the tilt and drag
 * icons follow the drag-or-tilt user setting; the setting-help text is always filled in.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HelpPlaneText : MonoBehaviour {
	public SpriteRenderer tiltIcon;
	public SpriteRenderer dragIcon;
	public GUIText moveHelp;
	public GUIText switchHelp;
	public GUIText settingHelp;

	void OnEnable() {
		// Without application data, the move and switch texts and both icons keep their current
		// values.
		if (ApplicationData.instance != null) {
			moveHelp.text = (ApplicationData.instance.userSetting.useDrag) ? TextStrings.HelpPlane.MoveDrag : TextStrings.HelpPlane.MoveTilt;
			switchHelp.text = (ApplicationData.instance.userSetting.useDrag) ? TextStrings.HelpPlane.SwitchToTilt : TextStrings.HelpPlane.SwitchToDrag;
			tiltIcon.enabled = !ApplicationData.instance.userSetting.useDrag;
			dragIcon.enabled = ApplicationData.instance.userSetting.useDrag;
		}

		settingHelp.text = TextStrings.Settings.SettingText;
	}
}
