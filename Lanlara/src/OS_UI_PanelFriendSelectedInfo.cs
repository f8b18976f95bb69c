/*
 * Fills the selected helper's details: the friend is found by helperUser's uid in the app-friends
 * collection of the Facebook manager. The panel then shows their commander icon, name, level
 * derived from levelScore, and profile photo.
 */
using UnityEngine;

public class OS_UI_PanelFriendSelectedInfo : MonoBehaviour {
	
    public KKProfileImgLoader		photoLoader;
    public UILabel                  lbl_level;
    public UILabel					lblName;

	public OS_UICommanderIcon commanderIcon;

    public void load() {
        BRANELORSocialUser friend    = BRANELORFacebookManager.instance.app_friends_users[OS_RequestCommander.instance.helperUser.uid];
		commanderIcon.setCommanderInfo(friend.commander_id, friend.commander_exp, friend.commander_special_level);
        
        lblName.text                = friend.name;
        // The level is computed from the friend's levelScore with the same curve used for the
        // player.
        lbl_level.text              = OS_Player.instance.getPlayerLevelByExp(friend.levelScore).ToString();
        photoLoader.load(friend.id, friend.profile_url, true);        
    }
    
}
