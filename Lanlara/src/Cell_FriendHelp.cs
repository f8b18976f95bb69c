using UnityEngine;

/// <summary>
/// A Facebook app friend whose commander can be taken into the next game as a helper. Selecting
/// the cell makes that commander the request commander and raises OnHelpCommanderSelected.
/// </summary>
public class Cell_FriendHelp : UIMCSCell {

	public static event System.Action OnHelpCommanderSelected;

	public KKProfileImgLoader photoLoader;
	public UILabel lblName;
	public UILabel lbl_level;
	public OS_UICommanderIcon commanderIcon;
	/// <summary>
	/// Shown for a friend found in the help log.
	/// </summary>
	public GameObject pnlHelped;

	BRANELORSocialUser friend;

	public void load(BRANELORSocialUser friend, bool helped) {
		this.friend = friend;

		commanderIcon.setCommanderInfo(friend.commander_id, friend.commander_exp, friend.commander_special_level);
		lblName.text = friend.name;
		lbl_level.text = OS_Player.instance.getPlayerLevelByExp(friend.levelScore).ToString();
		pnlHelped.SetActive(helped);
	}

	public override void loadPhoto() {
		photoLoader.load(friend.id, friend.profile_url);
	}

	/// <summary>
	/// Button message of the cell. The commander joins when the game starts (createOnGameStart),
	/// and the start request names the friend as the helper.
	/// </summary>
	void onCellSelect() {
		OS_PD_CommanderInfo commander = new OS_PD_CommanderInfo();
		commander.commander_id = friend.commander_id;
		commander.exp = friend.commander_exp;
		commander.special_level = friend.commander_special_level;

		OS_HelperUser helper = new OS_HelperUser();
		helper.uid = friend.id;
		helper.name = friend.name;
		helper.profile_url = friend.profile_url;

		OS_RequestCommander.instance.requestCommander = commander;
		OS_RequestCommander.instance.helperUser = helper;
		OS_RequestCommander.instance.createOnGameStart = true;

		if (OnHelpCommanderSelected != null) {
			OnHelpCommanderSelected();
		}
	}
}
