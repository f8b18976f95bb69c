using UnityEngine;

/// <summary>
/// Cell of the versus team table: a commander or a unit of the team, or an empty slot. Clicking a
/// filled cell takes that member (one copy of a unit) out of the team.
/// </summary>
public class UIMCS_CellTemVS : MonoBehaviour {

	public GameObject	panelFilled;
	public GameObject	panelEmpty;
	public UISprite		face;
	public UISprite		starGrade;
	public UILabel		lblName;
	public UILabel		lv;
	public UILabel		lblUnitCnt;

	private OS_TeamMemberCommander commander;
	private OS_TeamMemberUnit unit;

	public void setMemberInfo(OS_TeamMemberCommander commander) {
		this.commander	= commander;
		this.unit		= null;

		panelFilled.SetActive(true);
		panelEmpty.SetActive(false);

		OS_DB_Commander dbCommander = OS_CommanderDB.instance.getDB(commander.commander_id);
		face.spriteName			= dbCommander.faceSprite;
		lblName.text			= dbCommander.CommanderName;
		starGrade.gameObject.SetActive(true);
		// star_level is zero-based in the sprite name: star_level 0 gives star_01.
		starGrade.spriteName	= string.Format("star_{0:00}", (int)dbCommander.star_level + 1);
		lv.text					= string.Format("LV[FFFF00]{0}[-]", OS_CommanderDB.instance.getCommanderLevel(commander.commander_id, commander.exp));
		lblUnitCnt.text			= string.Empty;
	}

	public void setMemberInfo(OS_TeamMemberUnit unit) {
		this.commander	= null;
		this.unit		= unit;

		panelFilled.SetActive(true);
		panelEmpty.SetActive(false);

		OS_UA_Unit db = OS_UnitAbilityManager.instance.getUnit(unit.unit_id);
		face.spriteName			= db.getShopPortraitSprite();
		lblName.text			= db.UnitName;
		starGrade.gameObject.SetActive(false);
		lv.text					= string.Empty;
		lblUnitCnt.text			= unit.count.ToString();
	}

	public void setEmpty() {
		commander	= null;
		unit		= null;

		panelFilled.SetActive(false);
		panelEmpty.SetActive(true);
	}

	/// <summary>
	/// The team manager raises OnTeamChanged, on which the table is rebuilt; an empty slot does
	/// nothing.
	/// </summary>
	public void onClickRemove() {
		if (commander != null) {
			OS_TeamManager.instance.removeCommander(commander.inventory_id);
		} else if (unit != null) {
			OS_TeamManager.instance.removeUnit(unit.unit_id);
		}
	}
}
