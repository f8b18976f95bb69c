/*
 * Shows one unit type in the member-change window and toggles its membership in the player's
 * active team. load resolves static data, fetchPlayerData fetches the player's record, and
 * doDrawCell paints lock state, stats, upgrade indicators, rank and categories. doDrawCell then
 * shows the selection panel only when the active team contains the unit. A click does not select
 * the row directly: after checking stock and free slots, it asks the enclosing
 * OSUI_TeamMemberChangeMembersWindow to add or remove the unit. Three static events keep the row
 * current while the object is enabled.
 */
using UnityEngine;

public class OSUI_TeamMemberListUnitCell : MonoBehaviour
{
	/// <summary>
	/// Null when the player holds no record for this unit. Both drawing and the add check treat
	/// that as zero stock.
	/// </summary>
	public OS_PD_UnitLevel pd_unit;
	/// <summary>
	/// Static unit data set by load. Every handler and click path reads its unit_id, so load must
	/// come first.
	/// </summary>
	public OS_UA_Unit db;
	
	public UIMCS_TogglablePanel uiSelected;
	public UISprite imgPropThumb;
	public UILabel propName;
	public UILabel lblunitCnt;
	public UILabel lblAttackPower;
	public UILabel lblMovingSpeed;
	public UILabel lblDefense;
	public UILabel lblAttackRange;
	public UILabel lblFireSpeed;
	public GameObject upgradingIndicator_unitCount;
	public GameObject upgradingIndicator_attackpower;
	public GameObject upgradingIndicator_movingspeed;
	public GameObject upgradingIndicator_defense;
	public GameObject upgradingIndicator_attack_range;
	public GameObject upgradingIndicator_firespeed;
	public GameObject uiLocked;
	public GameObject uiUnlocked;

	#region cat labels
	public UILabel lblCatUnitCnt;
	public UILabel lblCatAttackPower;
	public UILabel lblCatMovingSpeed;
	public UILabel lblCatDefense;
	public UILabel lblCatAttackRange;
	public UILabel lblCatFireSpeed;
	#endregion


	public UISprite spriteRank;
	public static event System.Action<string> OnUnitCellSelected;

	void Start()
	{
	}
	/// <summary>
	/// Paired with OnDisable so only enabled rows react and disabled ones are not held by the
	/// static events.
	/// </summary>
	void OnEnable()
	{
		OS_PlayerData.OnPlayerDataUpdated += this.HandleOnPlayerDataUpdated;
		OS_UnitLevelCounter.OnUnitUpgradeFinished += this.HandleOnUnitUpgradeFinished;
		OS_PD_CommanderInfo.OnCommanderSLUpgradeFinished += this.HandleOnCommanderSLUpgradeFinished;
	}
	void OnDisable()
	{
		OS_PlayerData.OnPlayerDataUpdated -= this.HandleOnPlayerDataUpdated;
		OS_UnitLevelCounter.OnUnitUpgradeFinished -= this.HandleOnUnitUpgradeFinished;
		OS_PD_CommanderInfo.OnCommanderSLUpgradeFinished -= this.HandleOnCommanderSLUpgradeFinished;
	}
	/// <summary>
	/// Handlers ignore their arguments and redraw the whole row from fresh player data; they depend
	/// on db from load.
	/// </summary>
	void HandleOnPlayerDataUpdated ()
	{
		fetchPlayerData();
		doDrawCell();
	}
	void HandleOnCommanderSLUpgradeFinished (string commander_id,float new_level)
	{
		fetchPlayerData();
		doDrawCell();
	}
	void HandleOnUnitUpgradeFinished (string unit_id)
	{
		fetchPlayerData();
		doDrawCell();
	}
	void fetchPlayerData()
	{
		pd_unit 		= OS_PlayerData.instance.getUnit(db.unit_id);
	}

	public void load(string unit_id)
	{
		db = OS_UnitAbilityManager.instance.getUnit(unit_id);
		fetchPlayerData();
		doDrawCell();
	}
	public void doDefault()
	{
	}
	void doDrawCell()
	{
		// The lock decision receives the possibly null record and is made before the null branch.
		if(OS_UnitAbilityManager.instance.isLocked(db.unit_id, pd_unit))
		{
			uiUnlocked.SetActive(false);
			uiLocked.SetActive(true);
		}
		else
		{
			uiUnlocked.SetActive(true);
			uiLocked.SetActive(false);
		}
		// Without a record, stats read 0, upgrade indicators and the rank icon are hidden, and the
		// name comes from db.
		if(pd_unit == null)
		{
			propName.text				= db.UnitName;
			lblunitCnt.text				= "0";
			imgPropThumb.spriteName 	= string.Format("u_{0}_shop",db.unit_id);
			lblAttackPower.text			= string.Format("{0}",0);
			lblMovingSpeed.text			= string.Format("{0}",0);
			lblDefense.text				= string.Format("{0}",0);
			lblAttackRange.text			= string.Format("{0}",0);
			lblFireSpeed.text			= string.Format("{0}",0);
			upgradingIndicator_unitCount.SetActive(false);
			upgradingIndicator_attackpower.SetActive(false);
			upgradingIndicator_movingspeed.SetActive(false);
			upgradingIndicator_defense.SetActive(false);
			upgradingIndicator_attack_range.SetActive(false);
			upgradingIndicator_firespeed.SetActive(false);
			spriteRank.gameObject.SetActive(false);
		}
		else
		{
			propName.text				= pd_unit.db.UnitName;
			lblunitCnt.text				= pd_unit.UnitCountEffective.ToString();
			imgPropThumb.spriteName 	= string.Format("u_{0}_shop",db.unit_id);
			lblAttackPower.text			= pd_unit.getUnitLevelReadable(pd_unit.aAttackPowerEffective);
			lblMovingSpeed.text			= pd_unit.getUnitLevelReadable(pd_unit.aMovingSpeedEffective);
			lblDefense.text				= pd_unit.getUnitLevelReadable(pd_unit.aDefenseEffective);
			lblAttackRange.text			= pd_unit.getUnitLevelReadable(pd_unit.aAttackRangeEffective);
			lblFireSpeed.text			= pd_unit.getUnitLevelReadable(pd_unit.aFireSpeedEffective);
			// Each indicator is lit only while that stat's counter reports an upgrade in progress.
			upgradingIndicator_unitCount.SetActive(pd_unit.counter_unit_count.isUpgradeInProgress());
			upgradingIndicator_attackpower.SetActive(pd_unit.counter_attack_power.isUpgradeInProgress());
			upgradingIndicator_movingspeed.SetActive(pd_unit.counter_moving_speed.isUpgradeInProgress());
			upgradingIndicator_defense.SetActive(pd_unit.counter_defense.isUpgradeInProgress());
			upgradingIndicator_attack_range.SetActive(pd_unit.counter_attack_range.isUpgradeInProgress());
			upgradingIndicator_firespeed.SetActive(pd_unit.counter_fire_speed.isUpgradeInProgress());
			spriteRank.gameObject.SetActive(true);
			// The rank level is the overall level cast to int, so 2.9 becomes 2.
			OS_UnitRankManager.instance.setRankIcon(spriteRank,OS_UnitRankManager.instance.getRankIcon(pd_unit.unit_id,(int)OS_GameUtil.getOverallLevel(pd_unit.unit_level)));
		}
		lblCatUnitCnt.text			= OS_GameUtil.getUpgradeCategoryName(db.unit_id,OS_PR_Unit.OS_PR_UNIT_CATEGORY.add_stock.ToString());
		lblCatAttackPower.text		= OS_GameUtil.getUpgradeCategoryName(db.unit_id,OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_attack_power.ToString());
		lblCatMovingSpeed.text		= OS_GameUtil.getUpgradeCategoryName(db.unit_id,OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_moving_speed.ToString());
		lblCatDefense.text			= OS_GameUtil.getUpgradeCategoryName(db.unit_id,OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_defense.ToString());
		lblCatAttackRange.text		= OS_GameUtil.getUpgradeCategoryName(db.unit_id,OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_attack_range.ToString());
		lblCatFireSpeed.text		= OS_GameUtil.getUpgradeCategoryName(db.unit_id,OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_fire_speed.ToString());
		
		// Selection is shown by activating the panel's object rather than its toggle. It reflects
		// active-team membership, not clicks.
		bool isSelected = OS_PlayerData.instance.mission_team.getActiveTeam().hasUnit(db.unit_id);
		uiSelected.gameObject.SetActive(isSelected);
		
	}
	
	public void OnCellSelected()
	{
		// Membership is read again at click time, so the action matches the current team rather
		// than the state at the last draw.
		bool isSelected = OS_PlayerData.instance.mission_team.getActiveTeam().hasUnit(db.unit_id);
		
		if(!isSelected)
		{
			// A null record or a stock below 1, such as 0, shows the ZERO_UNIT_INSTRUCTION_TITLE
			// toast and adds nothing.
			if(pd_unit == null || pd_unit.UnitCountEffective < 1 )
			{
				LanteZoManager.instance.simpleToast("ZERO_UNIT_INSTRUCTION_TITLE");
			}
			else if(OS_PlayerData.instance.mission_team.isUnitSlotFull())
			{
				// Reached only with a stock of at least 1; a full set of unit slots blocks the
				// add.
				LanteZoManager.instance.simpleToast("SQUADS_LIMIT_TITLE");
			}
			else
			{
				// The add goes to the nearest ancestor window, and this cell changes no team state
				// itself. An ancestor with that component must exist.
				this.GetComponentInParent<OSUI_TeamMemberChangeMembersWindow>().onRequestUnitAdd(pd_unit.unit_id);
			}
		}
		else
		{
			// Removal goes through the same ancestor window, using the record's unit id.
			this.GetComponentInParent<OSUI_TeamMemberChangeMembersWindow>().onRequestUnitRemove(pd_unit.unit_id);
		}
	}
	public void doDeselectCell()
	{
		uiSelected.SetToggle(false);
	}

	
}
