/*
 * Shows one unit's stats, lock state and upgrade activity as a selectable list cell. load(unit_id)
 * takes the unit record db from OS_UnitAbilityManager, then the player's own record pd_unit from
 * OS_PlayerData, and then redraws. db must be set before any handler runs, because every refresh
 * reads db.unit_id. While enabled, the cell listens to three static events, and each one refetches
 * and redraws. Selecting a cell clears the toggles of the cells under the same parent, sets its
 * own, and raises OnUnitCellSelected with the unit id.
 */
using System;
using UnityEngine;

public class BRANELORUnitPropWindowCell:MonoBehaviour{
	/// <summary>
	/// Player's record for this unit. It may be null, which doDrawCell shows as zero stats with no
	/// rank and no upgrade indicators.
	/// </summary>
	public OS_PD_UnitLevel pd_unit;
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

	public UILabel lblCatUnitCnt;
	public UILabel lblCatAttackPower;
	public UILabel lblCatMovingSpeed;
	public UILabel lblCatDefense;
	public UILabel lblCatAttackRange;
	public UILabel lblCatFireSpeed;

	public UISprite spriteRank;
	
	/// <summary>
	/// Static, so one subscriber hears the selection of every cell; the argument is the selected
	/// cell's unit id.
	/// </summary>
	public static event Action<string> OnUnitCellSelected;
	void Start(){
		
	}
	/// <summary>
	/// Subscribing here and removing the same handlers in OnDisable keeps the static events from
	/// calling into disabled or destroyed cells.
	/// </summary>
	void OnEnable(){
		OS_PlayerData.OnPlayerDataUpdated += HandleOnPlayerDataUpdated;
		OS_UnitLevelCounter.OnUnitUpgradeFinished += HandleOnUnitUpgradeFinished;
		OS_PD_CommanderInfo.OnCommanderSLUpgradeFinished += HandleOnCommanderSLUpgradeFinished;
	}
	void OnDisable(){
		OS_PlayerData.OnPlayerDataUpdated -= HandleOnPlayerDataUpdated;
		OS_UnitLevelCounter.OnUnitUpgradeFinished -= HandleOnUnitUpgradeFinished;
		OS_PD_CommanderInfo.OnCommanderSLUpgradeFinished -= HandleOnCommanderSLUpgradeFinished;
	}
	void HandleOnPlayerDataUpdated (){
		fetchPlayerData();
		doDrawCell();
	}
	void HandleOnCommanderSLUpgradeFinished (string commander_id, float new_level)
	{
		fetchPlayerData();
		doDrawCell();
	}
	/// <summary>
	/// The unit id is ignored: an upgrade of any unit redraws every enabled cell.
	/// </summary>
	void HandleOnUnitUpgradeFinished (string unit_id){
		fetchPlayerData();
		doDrawCell();
	}
	void fetchPlayerData(){
		pd_unit = OS_PlayerData.instance.getUnit(this.db.unit_id);
	}

	public void load(string unit_id){
		this.db = OS_UnitAbilityManager.instance.getUnit(unit_id);
		fetchPlayerData();
		doDrawCell();
	}
	public void doDefault(){

	}
	void doDrawCell(){
		//lock handling
		if(OS_UnitAbilityManager.instance.isLocked(this.db.unit_id, pd_unit)){
			uiUnlocked.SetActive(false);
			uiLocked.SetActive(true);
		}else{
			uiUnlocked.SetActive(true);
			uiLocked.SetActive(false);
		}
		if(pd_unit == null){
			propName.text = this.db.UnitName;
			lblunitCnt.text = "0";
			imgPropThumb.spriteName = string.Format("u_{0}_shop", this.db.unit_id);
			
			lblAttackPower.text = string.Format("{0}", 0);
			lblMovingSpeed.text = string.Format("{0}", 0);
			lblDefense.text = string.Format("{0}", 0);
			lblAttackRange.text = string.Format("{0}", 0);
			lblFireSpeed.text = string.Format("{0}", 0);

			upgradingIndicator_unitCount.SetActive(false);
			upgradingIndicator_attackpower.SetActive(false);
			upgradingIndicator_movingspeed.SetActive(false);
			upgradingIndicator_defense.SetActive(false);
			upgradingIndicator_attack_range.SetActive(false);
			upgradingIndicator_firespeed.SetActive(false);

			spriteRank.gameObject.SetActive(false);
		}else{

			this.propName.text = pd_unit.db.UnitName;
			this.lblunitCnt.text = pd_unit.UnitCountEffective.ToString();
			imgPropThumb.spriteName = string.Format("u_{0}_shop", this.db.unit_id);
		
			// Stats use the effective values of pd_unit, formatted by getUnitLevelReadable.
			lblAttackPower.text = pd_unit.getUnitLevelReadable(pd_unit.aAttackPowerEffective);
			lblMovingSpeed.text = pd_unit.getUnitLevelReadable(pd_unit.aMovingSpeedEffective);
			lblDefense.text = pd_unit.getUnitLevelReadable(pd_unit.aDefenseEffective);
			lblAttackRange.text = pd_unit.getUnitLevelReadable(pd_unit.aAttackRangeEffective);
			lblFireSpeed.text = pd_unit.getUnitLevelReadable(pd_unit.aFireSpeedEffective);

			upgradingIndicator_unitCount.SetActive(pd_unit.counter_unit_count.isUpgradeInProgress());
			upgradingIndicator_attackpower.SetActive(pd_unit.counter_attack_power.isUpgradeInProgress());
			upgradingIndicator_movingspeed.SetActive(pd_unit.counter_moving_speed.isUpgradeInProgress());
			upgradingIndicator_defense.SetActive(pd_unit.counter_defense.isUpgradeInProgress());
			upgradingIndicator_attack_range.SetActive(pd_unit.counter_attack_range.isUpgradeInProgress());
			upgradingIndicator_firespeed.SetActive(pd_unit.counter_fire_speed.isUpgradeInProgress());

			spriteRank.gameObject.SetActive(true);
			// The overall level is cast to int before the rank icon lookup, so a fractional level
			// is truncated; for example, 3.7 looks up the icon for 3.
			OS_UnitRankManager.instance.setRankIcon(spriteRank, OS_UnitRankManager.instance.getRankIcon( pd_unit.unit_id, (int)OS_GameUtil.getOverallLevel(pd_unit.unit_level) ));
		}
		
		// Category labels depend only on db.unit_id, so they are filled whether or not pd_unit
		// exists.
		lblCatUnitCnt.text = OS_GameUtil.getUpgradeCategoryName(this.db.unit_id, OS_PR_Unit.OS_PR_UNIT_CATEGORY.add_stock.ToString());
		lblCatAttackPower.text = OS_GameUtil.getUpgradeCategoryName(this.db.unit_id, OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_attack_power.ToString());
		lblCatMovingSpeed.text = OS_GameUtil.getUpgradeCategoryName(this.db.unit_id, OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_moving_speed.ToString());
		lblCatDefense.text = OS_GameUtil.getUpgradeCategoryName(this.db.unit_id, OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_defense.ToString());
		lblCatAttackRange.text = OS_GameUtil.getUpgradeCategoryName(this.db.unit_id, OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_attack_range.ToString());
		lblCatFireSpeed.text = OS_GameUtil.getUpgradeCategoryName(this.db.unit_id, OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_fire_speed.ToString());

	}
	public void OnCellSelected(){
		// GetComponentsInChildren on the parent includes this cell itself and by default skips
		// inactive objects, so inactive cells keep their toggle.
		foreach(BRANELORUnitPropWindowCell cell in this.transform.parent.GetComponentsInChildren<BRANELORUnitPropWindowCell>()){
			cell.doDeselectCell();
		}
		uiSelected.SetToggle(true);

		// Raising an event with no subscribers would throw, hence the null check.
		if(OnUnitCellSelected != null)
			OnUnitCellSelected(this.db.unit_id);

	}
	public void doDeselectCell(){
		uiSelected.SetToggle(false);			
	}

}
