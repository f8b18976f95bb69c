using UnityEngine;

/// <summary>
/// One skill of a commander in the skill list; selecting it raises onSkillInfoListCellSelected so
/// the detail panel shows that skill.
/// </summary>
public class UICellSkillInfoList : MonoBehaviour {

	public static event System.Action<UICellSkillInfoList> onSkillInfoListCellSelected;

	public UISprite thumb;
	public UILabel lblName;

	public OSSkillDB skillInfo;

	public void setSkillInfo(OSSkillDB skillInfo) {
		this.skillInfo = skillInfo;

		thumb.spriteName = skillInfo.skill_sprite_nm;
		lblName.text = skillInfo.SkillName;
	}

	/// <summary>
	/// Button message of the cell; a cell with no skill set raises nothing.
	/// </summary>
	void onCellSelect() {
		if (skillInfo != null && onSkillInfoListCellSelected != null) {
			onSkillInfoListCellSelected(this);
		}
	}
}
