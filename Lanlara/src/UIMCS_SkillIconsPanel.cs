using UnityEngine;

/// <summary>
/// Row of icons of a commander's skills, one icon per skill the commander has.
/// </summary>
public class UIMCS_SkillIconsPanel : MonoBehaviour {

	public UISprite[] skillIcons;

	/// <summary>
	/// Icons past the commander's skill count are hidden, e.g. 2 skills on 3 icons hide the third.
	/// </summary>
	public void setInventoryId(string inventory_id) {
		OS_PD_CommanderInfo pd_commander = OS_PlayerData.instance.getCommander(inventory_id);

		for (int i = 0; i < skillIcons.Length; i++) {
			if (i < pd_commander.skill_types.Count) {
				skillIcons[i].gameObject.SetActive(true);
				skillIcons[i].spriteName = OSSkillManager.instance.getSkillDB(pd_commander.skill_types[i]).skill_sprite_nm;
			} else {
				skillIcons[i].gameObject.SetActive(false);
			}
		}
	}
}
