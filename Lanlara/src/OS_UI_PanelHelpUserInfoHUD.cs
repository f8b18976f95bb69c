using UnityEngine;

/// <summary>
/// Battle HUD showing the friend whose commander was called in to help: name and picture.
/// </summary>
public class OS_UI_PanelHelpUserInfoHUD : MonoBehaviour {

	public KKProfileImgLoader	photoLoader;
	public UILabel				lblName;

	/// <summary>
	/// Reads the helper kept by OS_RequestCommander, so it must run before that is reset.
	/// </summary>
	public void load() {
		OS_HelperUser helper = OS_RequestCommander.instance.helperUser;
		print("help user hud:" + helper.uid);

		lblName.text = helper.name;
		photoLoader.load(helper.uid, helper.profile_url, true);
	}
}
