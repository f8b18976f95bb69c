/*
 * Shows the name, description, class and sprite of whichever skill list cell raises the static
 * selection event, listening only while enabled. setCommanderInventory looks up a commander and
 * gives its skill types, in order, to the child cells.
 */
using UnityEngine;

public class UISkillDetailInfoPanel : MonoBehaviour {

	public UILabel skillName;
	public UILabel skillDescription;
	public UISprite thumb;
	public UILabel skillClass;
	public OS_PD_CommanderInfo pd_commander;

	void Start () {
	
	}
	
	void OnEnable () {
		UICellSkillInfoList.onSkillInfoListCellSelected += UICellSkillInfoList_onSkillInfoListCellSelected;
	}

	void UICellSkillInfoList_onSkillInfoListCellSelected (UICellSkillInfoList obj) {
		skillName.text = obj.skillInfo.SkillName;
		skillDescription.text = obj.skillInfo.SkillDescription;
		thumb.spriteName = obj.skillInfo.skill_sprite_nm;
		skillClass.text = obj.skillInfo.SkillClass;
	}

	void OnDisable () {
		UICellSkillInfoList.onSkillInfoListCellSelected -= UICellSkillInfoList_onSkillInfoListCellSelected;
	}

	public void setCommanderInventory(string inventory_id){
		pd_commander = OS_PlayerData.instance.getCommander(inventory_id);
		UICellSkillInfoList[] array = GetComponentsInChildren<UICellSkillInfoList>();

		for (int i = 0; i < array.Length; i++) {
			// Cells past the commander's skill count keep their earlier skill info. With two
			// skills and four cells, only the first two change.
			if(pd_commander.skill_types.Count > i){
				array[i].setSkillInfo(OSSkillManager.instance.getSkillDB(pd_commander.skill_types[i]));
			}
		}
	}
}
