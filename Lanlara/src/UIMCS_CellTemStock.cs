/*
 * Displays one commander or unit slot in team building and adds it to the team when chosen. Each
 * setSockInfo overload switches the cell to that type and fills its labels. updateUnitInfo sets
 * the add button and lock panels from team and player data, and runs again on every
 * OS_TeamManager.OnTeamChanged while the cell is enabled.
 */
using System;
using UnityEngine;
using System.Collections;

public class UIMCS_CellTemStock : MonoBehaviour
{
	public GameObject panelLocked, panelUnlocked, panelFilled, panelUnitOnly;
	public UILabel cat, lv, lblName;
	public UISprite face;
	public UILabel lblUnitCnt;
	public GameObject backGroundCommander, backGroundUnit;

	public UIButton btnAdd;
	public UISprite starGrade;

	public enum UNIT_TYPE {commander, unit};
	public UNIT_TYPE unit_type;

	public OS_PD_CommanderInfo comm;
	public OS_PD_UnitLevel pd_unit;
	public OS_UA_Unit db;
	
	private int stockCntAvailable	;

	void Start ()
	{
		updateUnitInfo();
	}

	void OnEnable(){
		OS_TeamManager.OnTeamChanged += HandleOnTeamChanged;
	}

	void OnDisable(){
		OS_TeamManager.OnTeamChanged -= HandleOnTeamChanged;
	}
	
	public void setSockInfo(OS_PD_CommanderInfo commander)
	{
		comm = commander;
		
		panelFilled.SetActive(true);
		panelLocked.SetActive(false);
		panelUnlocked.SetActive(true);
		panelUnitOnly.SetActive(false);
		
		unit_type = UNIT_TYPE.commander;
		backGroundCommander.SetActive(true);
		backGroundUnit.SetActive(false);
		
		OS_DB_Commander commanderInfo = OS_CommanderDB.instance.getDB(commander.commander_id);

		starGrade.gameObject.SetActive(true);
		// star_level 0 gives the sprite "star_01", and star_level 2 gives "star_03".
		starGrade.spriteName = string.Format("star_{0:00}", ((int)commanderInfo.star_level + 1));
		face.spriteName = commanderInfo.faceSprite;
		lblName.text = commanderInfo.CommanderName;
		int commanderLevel = OS_CommanderDB.instance.getCommanderLevel(commander);

		// The level number is wrapped in NGUI colour markup so it shows in yellow.
		lv.text = string.Format("LV[FFFF00]{0}[-]", commanderLevel);
		// The category text key ends with the enum name, giving TEAM_MEMBER_TYPE_TITLE_commander
		// or TEAM_MEMBER_TYPE_TITLE_unit.
		cat.text = TextManager.GetText("TEAM_MEMBER_TYPE_TITLE_" + unit_type);
	}

	void fetchPlayerData(){
		pd_unit	= OS_PlayerData.instance.getUnit(db.unit_id);
	}
	
	public void setSockInfo(string unit_id)
	{
		starGrade.gameObject.SetActive(false);
		db = OS_UnitAbilityManager.instance.getUnit(unit_id);
		// Player data must be loaded before updateUnitInfo, because the lock check and stock count
		// read pd_unit.
		fetchPlayerData();
		unit_type = UNIT_TYPE.unit;
		backGroundCommander.SetActive(false);
		backGroundUnit.SetActive(true);

		updateUnitInfo ();

		face.spriteName = db.getShopPortraitSprite();
        lblName.text = db.UnitName;
        lv.text = string.Empty;
		cat.text = TextManager.GetText("TEAM_MEMBER_TYPE_TITLE_" + unit_type);
	}
	
	IEnumerator addMember()
	{
		if(unit_type == UNIT_TYPE.unit)
		{
			OS_TeamManager.instance.addUnit(db.unit_id);
			updateUnitInfo();
		}
		else if(unit_type == UNIT_TYPE.commander)
		{
			// A team holds at most 3 commanders; a fourth only brings up an information box with a
			// single YES button and adds nothing.
			int maxCommanderCntInTeam = 3;
			if (OS_TeamManager.instance.my_team.commanders.Count >= maxCommanderCntInTeam) {
				UIMCSMessageBox box = LanteZoTools.createMsgBox(
					TextManager.GetText("INFORM_COMMANDER_MAX_IN_TEAM_TITLE"),
					TextManager.GetText("INFORM_COMMANDER_MAX_IN_TEAM_BODY").Replace("##", maxCommanderCntInTeam.ToString()),
					TextManager.GetText("YES"),
					string.Empty
					);
				
				yield return StartCoroutine(box.show());
				
				UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT result = box.dialogResult;
				
				box.close();
			} else {			
				OS_TeamManager.instance.addCommander(comm.inventory_id);	
				updateUnitInfo();
			}
		}
	}

	void HandleOnTeamChanged ()
	{
		updateUnitInfo();
	}

	void updateUnitInfo() {
		if(unit_type == UNIT_TYPE.unit)
		{
			// A locked unit shows only the locked and filled panels, so no count or add button is
			// offered.
			if(OS_UnitAbilityManager.instance.isLocked(db.unit_id, pd_unit))
			{
				panelUnlocked.SetActive(false);
				panelLocked.SetActive(true);
				panelFilled.SetActive(true);
				panelUnitOnly.SetActive(false);
			}
			else
			{
				panelFilled.SetActive(true);
				panelLocked.SetActive(false);
				panelUnlocked.SetActive(true);
				panelUnitOnly.SetActive(true);
				
				// A unit the player has no record of shows 0 and cannot be added.
				if(pd_unit == null)
				{
					lblUnitCnt.text = 0.ToString();
					btnAdd.isEnabled = false;
				}
				else
				{
					// Available stock is the effective count minus the units already in the team:
					// 5 owned and 2 assigned leaves 3, and the add button stays enabled while this
					// is above 0.
					stockCntAvailable = (int)pd_unit.UnitCountEffective - OS_TeamManager.instance.getUnitCntAssigned(db.unit_id);
					lblUnitCnt.text = stockCntAvailable.ToString();
					btnAdd.isEnabled = (stockCntAvailable > 0);
				}
			}
		}
		else if(unit_type == UNIT_TYPE.commander)
		{
			// A commander can be added only while the team does not already hold this inventory
			// id.
			bool isAssigned = OS_TeamManager.instance.getUnitCommander(comm.inventory_id) != null;
			btnAdd.isEnabled = !isAssigned;

		}
	}
}
