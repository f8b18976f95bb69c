/*
 * Shows one saved mission team as a selectable row, headed by its commander. load stores the team
 * info and resolves the commander's static data through the team's commander inventory id.
 * doDrawCell then paints the commander's stats, the team name and one portrait per unit slot. The
 * active team is drawn selected with its delete button hidden, and Start selects it through
 * doDefault, raising OnCommanderCellSelected with the commander id. Coroutines ask the server to
 * make the team active, or to delete it after confirmation, and apply the reply to game progress.
 */
using UnityEngine;
using System.Collections;

public class OSUI_TeamMemberListTeamCell : MonoBehaviour
{
	public GameProgressManager.PLAYER_PROP prop;
	
	public OS_DB_Commander db;
	public OS_PD_CommanderInfo pd_commander;
	
	public UIMCS_TogglablePanel uiSelected;
	public UISprite imgPropThumb;
	public UISprite imgActivePropFrame;
	public GameObject uiUpgradeInProgress;
	public UILabel propName;
	public UILabel lblHPval;
	public UILabel cpVal;
	public UILabel lblLVval;
	public UILabel lblSpecialLevelVal;
	public UILabel lblCPval;
	public UISlider prgLevel;
	public UILabel lblLevelPercentVal;
	public UILabel unitCnt;
	public UILabel lblAttackPower;
	public GameObject activeCommanderSelectedFrame;
	public UISprite starLevel;
	public UILabel lblSkillVal;
	public GameObject pnlContents;
	public UISprite spriteRank;
	public UILabel lblTeamName;
	
	public string sfx_clickSound;
	
	/// <summary>
	/// Fixed slots filled in order from teamInfo.units; slots beyond the team's unit count are
	/// hidden.
	/// </summary>
	public UISprite[] unitPortraits;
	/// <summary>
	/// Set by load. Every commander lookup and every active-team check goes through it, so load
	/// must run before a draw.
	/// </summary>
	public OS_MissionTeamInfo teamInfo;
	bool isNullCell=false;
	/// <summary>
	/// Raised by team rows, but it carries the team's commander id, not the team id.
	/// </summary>
	public static event System.Action<string> OnCommanderCellSelected;
	public UIMCS_SkillIconsPanel skillIconPanel;

	public UIButton btnDelete;
	void Start()
	{
		print("start dodefault");
		doDefault();
	}
	void OnEnable()
	{
		OS_PlayerData.OnPlayerDataUpdated += this.HandleOnPlayerDataUpdated;
		OS_PD_CommanderInfo.OnCommanderSLUpgradeFinished += this.HandleOnCommanderSLUpgradeFinished;
	}
	void OnDisable()
	{
		OS_PlayerData.OnPlayerDataUpdated -= this.HandleOnPlayerDataUpdated;
		OS_PD_CommanderInfo.OnCommanderSLUpgradeFinished -= this.HandleOnCommanderSLUpgradeFinished;
	}
	void HandleOnPlayerDataUpdated ()
	{
		if(isNullCell)
			return;
		fetchPlayerData();
		doDrawCell();
	}
	void HandleOnCommanderSLUpgradeFinished (string commander_id, float new_level)
	{
		if(isNullCell)
			return;
		fetchPlayerData();
		doDrawCell();
	}
	void fetchPlayerData()
	{
		// The commander record is looked up again from the team's commander inventory id on each
		// refresh.
		pd_commander = OS_PlayerData.instance.getCommander(teamInfo.commander_inventory_id);
	}

	public void load(OS_MissionTeamInfo teamInfo)
	{
		this.teamInfo = teamInfo;
		db = OS_CommanderDB.instance.getDB(OS_PlayerData.instance.getCommander(this.teamInfo.commander_inventory_id).commander_id);
		fetchPlayerData();
		doDrawCell();
	}
	public void doDefault()
	{
		// Selection depends on whether this team is the player's active team, not on which
		// commander is primary.
		bool selected = OS_PlayerData.instance.mission_team.isActiveTeam(teamInfo);
		
		uiSelected.SetToggle(selected);
		if(selected)
		{
			OnCellSelected();
		}
	}
	void doDrawCell()
	{
		if(isNullCell)	return;
	
		bool selected = OS_PlayerData.instance.mission_team.isActiveTeam(teamInfo);
		// The delete button appears only on teams that are not active, so the active team cannot
		// be dismissed from its own row.
		btnDelete.gameObject.SetActive(!selected);
		uiSelected.SetToggle(selected);
		starLevel.spriteName			= string.Format("star_{0:00}",(int)db.star_level+1);
		propName.text					= db.CommanderName;
		lblLVval.text					= string.Format("LV[FFFF00]{0}[-]",OS_CommanderDB.instance.getCommanderLevel(pd_commander));
		lblHPval.text					= string.Format("{0:0}",OS_CommanderDB.instance.getCommanderLife(pd_commander));
		imgPropThumb.spriteName			= db.faceSprite;
		lblCPval.text					= string.Format("{0:0}",OS_CommanderDB.instance.getCommanderCP(pd_commander));
		prgLevel.value					= OS_CommanderDB.instance.getCommanderLevelProgressPercentVal(pd_commander);
		lblLevelPercentVal.text			= OS_CommanderDB.instance.isFullLevelUp(pd_commander)?"MAX":string.Format("{0:0}%",OS_CommanderDB.instance.getCommanderLevelProgressPercentVal(pd_commander)*100);
		lblSpecialLevelVal.text			= OS_CommanderDB.instance.getCommanderSpecialLevelReadable((int)pd_commander.SpecialLevelEffective);
		unitCnt.text					= string.Format("{0:0}",OS_CommanderDB.instance.getCommanderUnitCount(pd_commander));
		lblAttackPower.text				= string.Format("{0:0.#}",OS_CommanderDB.instance.getCommanderAttackPower(pd_commander));
		uiUpgradeInProgress.SetActive(false);
		lblSkillVal.text				= string.Format("{0} +{1}%",OS_SkillEffectiveManager.getSkillName(db.special_skill),OS_CommanderDB.instance.getCommanderSpecialSkillVal(pd_commander));
		OS_UnitRankManager.instance.setRankIcon(spriteRank,OS_UnitRankManager.instance.getRankIcon(pd_commander.commander_id,(int)pd_commander.SpecialLevelEffective));
		lblTeamName.text				= teamInfo.mission_team_name;

		// For a team of 3 units and 5 portrait slots, slots 0 to 2 get the units' shop portraits
		// and slots 3 and 4 are hidden.
		for(int i=0;i<unitPortraits.Length;i++)
		{
			if(teamInfo.units.Count > i)
				unitPortraits[i].spriteName = OS_UnitAbilityManager.instance.getUnit(teamInfo.units[i]).getShopPortraitSprite();
			else
				unitPortraits[i].gameObject.SetActive(false);
		}
		// Skill icons are keyed by the fetched record's own inventory id.
		skillIconPanel.setInventoryId(pd_commander.inventory_id);
	}

	public void OnCellSelected()
	{
		// Siblings are cleared by searching for team cells.
		foreach(OSUI_TeamMemberListTeamCell o in this.transform.parent.GetComponentsInChildren<OSUI_TeamMemberListTeamCell>())
		{
			// Includes this cell, which is turned back on right after the loop.
			o.doDeselectCell();
		}
		
		uiSelected.SetToggle(true);
		print("OnCommanderCellSelected"+(OnCommanderCellSelected==null).ToString());
		if(OnCommanderCellSelected != null)
			OnCommanderCellSelected(pd_commander.commander_id);
	}
	public void doDeselectCell()
	{
		uiSelected.SetToggle(false);
	}
	public void setNullCell()
	{
		pnlContents.SetActive(false);
		isNullCell = true;
	}
	
	/// <summary>
	/// If this team is already active, it only logs. Otherwise it plays the click sound and posts
	/// the team id as new_active_team under a loading overlay. Progress is synced from the JSON
	/// reply only on an ok status.
	/// </summary>
	IEnumerator onSelectTeamMemberNewActiveTeam()
	{
		bool isSelected = OS_PlayerData.instance.mission_team.isActiveTeam(teamInfo);
		if(isSelected)
		{
			print("already selected team");
		}
		else
		{
			BRANELORSysUtil.tryPlay(sfx_clickSound);
			string url = DorroRix.OSURL.addInfo("new_active_team",teamInfo.mission_team_id).getURL("change_team_member_active_team");
			MCSWWW www = new MCSWWW(url);
			LanteZoTools.setLoading(true);
			yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
			if(www.wwwStatus == MCSWWW.WWW_STATUS.ok)
			{
				Hashtable response = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
				GameProgressManager.GetInstance().syncResult(response);
			}
			LanteZoTools.setLoading(false);
		}
	}
	/// <summary>
	/// Runs the confirm dialog as its own coroutine and ends on the next frame. Only the YES
	/// callback starts coDelete; NO does nothing.
	/// </summary>
	IEnumerator onClickRemoveTeam()
	{
		StartCoroutine(LanteZoManager.instance.confirm("Are you sure?","Are you sure you want to dismiss selected team?",delegate {StartCoroutine(coDelete());},delegate{},"YES","NO"));
		yield return null;
	}
	/// <summary>
	/// Sends the team's mission_team_id as team_inventory_id. Progress is synced only on an ok
	/// status, and the loading overlay is cleared even when the request fails.
	/// </summary>
	IEnumerator coDelete()
	{
		string url = DorroRix.OSURL.addInfo("team_inventory_id",teamInfo.mission_team_id).getURL("delete_team");
		MCSWWW www = new MCSWWW(url);
		LanteZoTools.setLoading(true);
		yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
		if(www.wwwStatus == MCSWWW.WWW_STATUS.ok)
		{
			Hashtable response = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
			GameProgressManager.GetInstance().syncResult(response);
		}
		LanteZoTools.setLoading(false);
	}
}
