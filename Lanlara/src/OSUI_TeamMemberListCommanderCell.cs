/*
 * Shows one owned commander, keyed by inventory id, as a selectable row. load stores the id and
 * resolves static commander data, fetchPlayerData fetches the player's record, and doDrawCell
 * fills level, life, CP, progress, special level, unit count, attack power, skill and rank from
 * the commander database. Start calls doDefault, which selects the row and raises
 * OnCommanderCellSelected when the record is the primary commander. Two static events trigger a
 * refresh while enabled, and a row marked by setNullCell hides its contents and skips every
 * refresh.
 */
using UnityEngine;
using System.Collections;

public class OSUI_TeamMemberListCommanderCell : MonoBehaviour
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
	
	public string sfx_clickSound;
	
	/// <summary>
	/// Key for all player-data lookups. The commander id on the fetched record in turn picks the
	/// static db entry.
	/// </summary>
	public string inventory_id;
	public UIMCS_SkillIconsPanel skillIconPanel;
	/// <summary>
	/// Set by setNullCell and never cleared here, so an empty slot stays inert for the life of the
	/// component.
	/// </summary>
	bool isNullCell=false;
	public static event System.Action<string> OnCommanderCellSelected;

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
		pd_commander = OS_PlayerData.instance.getCommander(inventory_id);
	}

	public void load(string commander_inventory_id)
	{
		inventory_id = commander_inventory_id;
		// The inventory id is resolved to a commander id first, because the static database lookup
		// takes the commander id.
		db = OS_CommanderDB.instance.getDB(OS_PlayerData.instance.getCommander(inventory_id).commander_id);
		fetchPlayerData();
		doDrawCell();
	}
	public void doDefault()
	{
		bool selected = OS_CommanderDB.instance.isPrimaryCommander(pd_commander);
		uiSelected.SetToggle(selected);
		if(selected)
		{
			OnCellSelected();
		}
	}
	void doDrawCell()
	{
		if(isNullCell)
			return;
	
		bool selected = OS_CommanderDB.instance.isPrimaryCommander(pd_commander);
		uiSelected.SetToggle(selected);
		// star_level is cast to int, shifted up by one and padded to two digits, so star_level 2
		// gives "star_03".
		starLevel.spriteName			= string.Format("star_{0:00}",(int)db.star_level+1);
		propName.text					= db.CommanderName;
		// Only the level number sits inside the NGUI color tags; the "LV" prefix keeps the label's
		// own color.
		lblLVval.text					= string.Format("LV[FFFF00]{0}[-]",OS_CommanderDB.instance.getCommanderLevel(pd_commander));
		lblHPval.text					= string.Format("{0:0}",OS_CommanderDB.instance.getCommanderLife(pd_commander));
		imgPropThumb.spriteName			= db.faceSprite;
		lblCPval.text					= string.Format("{0:0}",OS_CommanderDB.instance.getCommanderCP(pd_commander));
		prgLevel.value					= OS_CommanderDB.instance.getCommanderLevelProgressPercentVal(pd_commander);
		// Full commanders show MAX. Otherwise the progress value that also drives the slider is
		// multiplied by 100 and rounded, so 0.456 gives "46%".
		lblLevelPercentVal.text			= OS_CommanderDB.instance.isFullLevelUp(pd_commander)?"MAX":string.Format("{0:0}%",OS_CommanderDB.instance.getCommanderLevelProgressPercentVal(pd_commander)*100);
		lblSpecialLevelVal.text			= OS_CommanderDB.instance.getCommanderSpecialLevelReadable((int)pd_commander.SpecialLevelEffective);
		unitCnt.text					= string.Format("{0:0}",OS_CommanderDB.instance.getCommanderUnitCount(pd_commander));
		// Format 0.# keeps at most one decimal, so 12.34 shows 12.3 and 12 shows 12.
		lblAttackPower.text				= string.Format("{0:0.#}",OS_CommanderDB.instance.getCommanderAttackPower(pd_commander));
		uiUpgradeInProgress.SetActive(false);
		lblSkillVal.text				= string.Format("{0} +{1}%",OS_SkillEffectiveManager.getSkillName(db.special_skill),OS_CommanderDB.instance.getCommanderSpecialSkillVal(pd_commander));
		// The rank icon here is chosen from the special level, not the commander level.
		OS_UnitRankManager.instance.setRankIcon(spriteRank,OS_UnitRankManager.instance.getRankIcon(pd_commander.commander_id,(int)pd_commander.SpecialLevelEffective));
		skillIconPanel.setInventoryId(inventory_id);
	}

	public void OnCellSelected()
	{
		foreach(OSUI_TeamMemberListCommanderCell o in this.transform.parent.GetComponentsInChildren<OSUI_TeamMemberListCommanderCell>())
		{
			// This cell is among the results, so it is deselected with the rest and reselected
			// right after the loop.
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
	/// If this commander is already primary, it only logs. Otherwise it plays the click sound and
	/// sends this inventory id to the server as the new primary commander. The JSON reply is
	/// applied only on an ok status, but the loading overlay is cleared either way.
	/// </summary>
	IEnumerator onSelectTeamMemberCommander()
	{
		bool isSelected = OS_CommanderDB.instance.isPrimaryCommander(pd_commander);
		if(isSelected)
		{
			print("already selected commander");
		}
		else
		{
			BRANELORSysUtil.tryPlay(sfx_clickSound);
			string url = DorroRix.OSURL.addInfo("new_commander_inventory_id",inventory_id).getURL("change_team_member_commander");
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
}
