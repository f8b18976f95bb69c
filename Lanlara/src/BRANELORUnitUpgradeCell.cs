/*
 * Draws one upgrade category of the selected unit and forwards buy or instant-complete clicks. The
 * unit comes from the OS_UI_UnitSelectedInfoPanel on this object or its nearest parent (detail),
 * which supplies the unit record db and the player's record pd_unit. doUpdatePanel, called through
 * invalidate or when a commander SL upgrade finishes, sets the target level label, chooses between
 * the max panel and the price buttons, prices the next level, and fills the slider with current,
 * next and max values. The click handlers repeat the same price lookup and pass the result to
 * detail, so the price sent matches the one shown.
 */
using UnityEngine;
using System.Collections;

public class BRANELORUnitUpgradeCell:MonoBehaviour, IUpgradeContentsPanel{
	/// <summary>
	/// Selects which effective value of pd_unit every switch reads. A value outside the six handled
	/// cases leaves the label, buttons and slider untouched, and makes the click handlers pass a
	/// null price.
	/// </summary>
	public OS_PR_Unit.OS_PR_UNIT_CATEGORY category;
	
	/// <summary>
	/// At most one of these two buttons is active after a handled update; both are hidden at the
	/// maximum.
	/// </summary>
	public UIMCS_TimedUpgradePriceBtn btnBuy;
	public UIMCS_CompletePriceBtn btnComplete;

	/// <summary>
	/// Shows the level the next purchase reaches, never above the category maximum.
	/// </summary>
	public UILabel lblTargetLevel;

	/// <summary>
	/// Receives three values per update: the stat at the current level, at the next level (clamped
	/// to the maximum), and at the maximum.
	/// </summary>
	public OS_UI_UpgradeSlider slider;

	/// <summary>
	/// After an update of a handled category, exactly one of these two panels is active: pnlMaxOnly
	/// when the category is fully upgraded, and pnlNonMaxOnly otherwise.
	/// </summary>
	public GameObject pnlMaxOnly;
	public GameObject pnlNonMaxOnly;


	
	public OS_UI_UnitSelectedInfoPanel detail;

	void OnEnable(){
		OS_PD_CommanderInfo.OnCommanderSLUpgradeFinished += HandleOnCommanderSLUpgradeFinished;
	}
	void OnDisable(){
		OS_PD_CommanderInfo.OnCommanderSLUpgradeFinished -= HandleOnCommanderSLUpgradeFinished;
	}
	/// <summary>
	/// The arguments are not used; any commander SL upgrade redraws the whole panel.
	/// </summary>
	void HandleOnCommanderSLUpgradeFinished (string commander_id, float new_level)
	{
		print("HandleOnCommanderSLUpgradeFinished");
		doUpdatePanel();
	}

	/// <summary>
	/// Entry point from IUpgradeContentsPanel; it does a full redraw from detail's current data.
	/// </summary>
	public void invalidate (){
		doUpdatePanel();
	}
	// Use this for initialization
	void Start () {
		// Cached here so the click handlers have detail even before the first doUpdatePanel.
		detail = NGUITools.FindInParents<OS_UI_UnitSelectedInfoPanel>(this.gameObject);
	}
	void doUpdatePanel(){
		// Looked up again on every redraw so the cell follows whichever info panel now encloses
		// it. Everything below dereferences detail and detail.pd_unit, so both must be non-null
		// here.
		detail = NGUITools.FindInParents<OS_UI_UnitSelectedInfoPanel>(this.gameObject);


		//===========target level
		switch(category){
			// Unit count is shown without a plus sign and capped at stockCountMax from
			// OS_Products. With 4 units and a maximum of 5 it shows 5, and at 5 it still shows 5.
			case OS_PR_Unit.OS_PR_UNIT_CATEGORY.add_stock:
				lblTargetLevel.text = string.Format("{0}", Mathf.Min(detail.pd_unit.UnitCountEffective+1, OS_Products.instance.getUnit(detail.pd_unit.unit_id).stockCountMax));
				break;
			// Stat levels get a plus sign and are capped at db.levelMax: effective level 9 with
			// levelMax 10 shows +10, and level 10 stays +10.
			case OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_attack_power:
				lblTargetLevel.text = string.Format("+{0}", Mathf.Min(detail.pd_unit.aAttackPowerEffective+1, detail.db.levelMax));
				break;
			case OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_moving_speed:
				lblTargetLevel.text = string.Format("+{0}", Mathf.Min(detail.pd_unit.aMovingSpeedEffective+1, detail.db.levelMax));

				break;
			case OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_defense:
				lblTargetLevel.text = string.Format("+{0}", Mathf.Min(detail.pd_unit.aDefenseEffective+1, detail.db.levelMax));
				break;
			case OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_attack_range:
				lblTargetLevel.text = string.Format("+{0}", Mathf.Min(detail.pd_unit.aAttackRangeEffective+1, detail.db.levelMax));
				break;
			case OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_fire_speed:
				lblTargetLevel.text = string.Format("+{0}", Mathf.Min(detail.pd_unit.aFireSpeedEffective+1, detail.db.levelMax));
				break;
		}
		//=========buttons

		OS_PR_Price price = null;
		switch(category){
			case OS_PR_Unit.OS_PR_UNIT_CATEGORY.add_stock:
				// At the maximum, both price buttons are hidden and only the max panel shows.
				if(detail.pd_unit.isFullUpgraded_unit_count()){
					btnBuy.gameObject.SetActive(false);
					btnComplete.gameObject.SetActive(false);
					this.pnlMaxOnly.SetActive(true);
					this.pnlNonMaxOnly.SetActive(false);
				}else{
					this.pnlMaxOnly.SetActive(false);
					this.pnlNonMaxOnly.SetActive(true);

					// The price is for the next level: the effective count is cast to int and then
					// 1 is added, so a count of 3 asks for level 4.
					price = OS_Products.instance.getUnitUpgradePrice(detail.db.unit_id, 
					                                                 category, 
					                                                 (int) detail.pd_unit.UnitCountEffective+1);	
					// When an upgrade is already running, the complete button shows the complete
					// money type and price. Otherwise the buy button shows the buy price and the
					// formatted completion time.
					if(detail.pd_unit != null && detail.pd_unit.counter_unit_count.isUpgradeInProgress()){
						btnBuy.gameObject.SetActive(false);
						btnComplete.gameObject.SetActive(true);					
						btnComplete.setPrice(price.complete_money_type, price.complete_price, 
						                     	TextManager.GetText("COMPLETE_IMMEDIATELY_TITLE"),category);
					}else{
						btnBuy.gameObject.SetActive(true);
						btnComplete.gameObject.SetActive(false);	
						btnBuy.setPrice(price.buy_money_type, price.buy_price, TextManager.GetText("BTN_UGRADE_TITLE"),price.getFormattedCompleteTime());
					}

				}
				
				// The slider is filled even at the maximum. The next value is clamped to
				// stockCountMax, so at the maximum it equals the current one, and the top end
				// comes from getUnitCountMaxVal.
				slider.setValue(OS_UnitAbilityManager.instance.getUnitCountVal(detail.db.unit_id, (int)this.detail.pd_unit.UnitCountEffective),
				                OS_UnitAbilityManager.instance.getUnitCountVal(detail.db.unit_id, (int)Mathf.Min((int)this.detail.pd_unit.UnitCountEffective +1, OS_Products.instance.getUnit(this.detail.pd_unit.unit_id).stockCountMax) ),
				                OS_UnitAbilityManager.instance.getUnitCountMaxVal(detail.db.unit_id)
				                );
				break;
			case OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_attack_power:
				// Same pattern as add_stock, keyed on attack power and the attack power counter.
				if(detail.pd_unit.isFullUpgraded_attack_power()){
					btnBuy.gameObject.SetActive(false);
					btnComplete.gameObject.SetActive(false);
					this.pnlMaxOnly.SetActive(true);
					this.pnlNonMaxOnly.SetActive(false);
				}else{
					this.pnlMaxOnly.SetActive(false);
					this.pnlNonMaxOnly.SetActive(true);
					
					
					price = OS_Products.instance.getUnitUpgradePrice(detail.db.unit_id, 
					                                                 category, 
					                                                 (int) detail.pd_unit.aAttackPowerEffective+1);				
					// Only the attack power counter is checked, so a running upgrade in another
					// category does not switch this cell to the complete button.
					if(detail.pd_unit != null && detail.pd_unit.counter_attack_power.isUpgradeInProgress()){
						btnBuy.gameObject.SetActive(false);
						btnComplete.gameObject.SetActive(true);					
						btnComplete.setPrice(price.complete_money_type, price.complete_price, TextManager.GetText("COMPLETE_IMMEDIATELY_TITLE"),category);
					}else{
						btnBuy.gameObject.SetActive(true);
						btnComplete.gameObject.SetActive(false);	
						
						btnBuy.setPrice(price.buy_money_type, price.buy_price, TextManager.GetText("BTN_UGRADE_TITLE"),price.getFormattedCompleteTime());
					}

				}
				
				// Attack power values also take the fire speed level, which is held at its current
				// effective level for all three, so the slider shows only the attack power change.
				// At attack level 2 with levelMax 5, the values are for levels 2, 3 and 5.
				slider.setValue(OS_UnitAbilityManager.instance.getUnitAttackPower(detail.db.unit_id, (int)this.detail.pd_unit.aAttackPowerEffective, (int)this.detail.pd_unit.aFireSpeedEffective),
				                OS_UnitAbilityManager.instance.getUnitAttackPower(detail.db.unit_id, (int)Mathf.Min((int)this.detail.pd_unit.aAttackPowerEffective + 1, detail.db.levelMax ), (int)this.detail.pd_unit.aFireSpeedEffective),
				                OS_UnitAbilityManager.instance.getUnitAttackPower(detail.db.unit_id, detail.db.levelMax, (int)this.detail.pd_unit.aFireSpeedEffective)
				                );
				break;
			case OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_moving_speed:
				
				// Same pattern, keyed on moving speed; levels above the current one are capped at
				// db.levelMax.
				if(detail.pd_unit.isFullUpgraded_moving_speed()){
					btnBuy.gameObject.SetActive(false);
					btnComplete.gameObject.SetActive(false);
					this.pnlMaxOnly.SetActive(true);
					this.pnlNonMaxOnly.SetActive(false);
				}else{
					this.pnlMaxOnly.SetActive(false);
					this.pnlNonMaxOnly.SetActive(true);
					
					price = OS_Products.instance.getUnitUpgradePrice(detail.db.unit_id, 
					                                                 category, 
					                                                 (int) detail.pd_unit.aMovingSpeedEffective+1);						
					if(detail.pd_unit != null && detail.pd_unit.counter_moving_speed.isUpgradeInProgress()){
						btnBuy.gameObject.SetActive(false);
						btnComplete.gameObject.SetActive(true);					
						btnComplete.setPrice(price.complete_money_type, price.complete_price, TextManager.GetText("COMPLETE_IMMEDIATELY_TITLE"),category);
					}else{
						btnBuy.gameObject.SetActive(true);
						btnComplete.gameObject.SetActive(false);	
						
						btnBuy.setPrice(price.buy_money_type, price.buy_price, TextManager.GetText("BTN_UGRADE_TITLE"),price.getFormattedCompleteTime());
					}

				}
				
				// Moving speed values for the current, next (capped at levelMax) and max levels;
				// unlike attack power, no other stat takes part.
				slider.setValue(OS_UnitAbilityManager.instance.getUnitMovingSpeed(detail.db.unit_id, (int)this.detail.pd_unit.aMovingSpeedEffective),
				                OS_UnitAbilityManager.instance.getUnitMovingSpeed(detail.db.unit_id, (int)Mathf.Min((int)this.detail.pd_unit.aMovingSpeedEffective+1, detail.db.levelMax)),
				                OS_UnitAbilityManager.instance.getUnitMovingSpeed(detail.db.unit_id, detail.db.levelMax)
				                );
				break;
			case OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_defense:
				// Same pattern, keyed on defense and the defense counter.
				if(detail.pd_unit.isFullUpgraded_defense()){
					btnBuy.gameObject.SetActive(false);
					btnComplete.gameObject.SetActive(false);
					this.pnlMaxOnly.SetActive(true);
					this.pnlNonMaxOnly.SetActive(false);
				}else{
					this.pnlMaxOnly.SetActive(false);
					this.pnlNonMaxOnly.SetActive(true);
					
					price = OS_Products.instance.getUnitUpgradePrice(detail.db.unit_id, 
					                                                 category, 
					                                                 (int) detail.pd_unit.aDefenseEffective+1);					
					if(detail.pd_unit != null && detail.pd_unit.counter_defense.isUpgradeInProgress()){
						btnBuy.gameObject.SetActive(false);
						btnComplete.gameObject.SetActive(true);					
						btnComplete.setPrice(price.complete_money_type, price.complete_price, TextManager.GetText("COMPLETE_IMMEDIATELY_TITLE"),category);
					}else{
						btnBuy.gameObject.SetActive(true);
						btnComplete.gameObject.SetActive(false);	
						
						btnBuy.setPrice(price.buy_money_type, price.buy_price, TextManager.GetText("BTN_UGRADE_TITLE"),price.getFormattedCompleteTime());
					}

				}
				
				// Defense values for the current, next and maximum level; at levelMax the first
				// two are equal.
				slider.setValue(OS_UnitAbilityManager.instance.getUnitDefense(detail.db.unit_id, (int)this.detail.pd_unit.aDefenseEffective),
				                OS_UnitAbilityManager.instance.getUnitDefense(detail.db.unit_id, (int)Mathf.Min((int)this.detail.pd_unit.aDefenseEffective+1, detail.db.levelMax)),
				                OS_UnitAbilityManager.instance.getUnitDefense(detail.db.unit_id, detail.db.levelMax)
				                );
				break;
			case OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_attack_range:
				
				// Same pattern, keyed on attack range.
				if(detail.pd_unit.isFullUpgraded_attack_range()){
					btnBuy.gameObject.SetActive(false);
					btnComplete.gameObject.SetActive(false);
					this.pnlMaxOnly.SetActive(true);
					this.pnlNonMaxOnly.SetActive(false);
				}else{
					this.pnlMaxOnly.SetActive(false);
					this.pnlNonMaxOnly.SetActive(true);
					
				
					price = OS_Products.instance.getUnitUpgradePrice(detail.db.unit_id, 
					                                                 category, 
					                                                 (int) detail.pd_unit.aAttackRangeEffective+1);			
					if(detail.pd_unit != null && detail.pd_unit.counter_attack_range.isUpgradeInProgress()){
						btnBuy.gameObject.SetActive(false);
						btnComplete.gameObject.SetActive(true);					
						btnComplete.setPrice(price.complete_money_type, price.complete_price, TextManager.GetText("COMPLETE_IMMEDIATELY_TITLE"),category);
					}else{
						btnBuy.gameObject.SetActive(true);
						btnComplete.gameObject.SetActive(false);	
						
						btnBuy.setPrice(price.buy_money_type, price.buy_price, TextManager.GetText("BTN_UGRADE_TITLE"),price.getFormattedCompleteTime());
					}

				}
				
				// Attack range values for the current, next and maximum level.
				slider.setValue(OS_UnitAbilityManager.instance.getUnitAttackRange(detail.db.unit_id, (int)this.detail.pd_unit.aAttackRangeEffective),
				                OS_UnitAbilityManager.instance.getUnitAttackRange(detail.db.unit_id, (int)Mathf.Min((int)this.detail.pd_unit.aAttackRangeEffective+1, detail.db.levelMax)),
				                OS_UnitAbilityManager.instance.getUnitAttackRange(detail.db.unit_id, detail.db.levelMax)
				                );
				break;
			case OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_fire_speed:
				
				// Same pattern, keyed on fire speed and the fire speed counter.
				if(detail.pd_unit.isFullUpgraded_fire_speed()){
					btnBuy.gameObject.SetActive(false);
					btnComplete.gameObject.SetActive(false);
					this.pnlMaxOnly.SetActive(true);
					this.pnlNonMaxOnly.SetActive(false);
				}else{
					this.pnlMaxOnly.SetActive(false);
					this.pnlNonMaxOnly.SetActive(true);
					
					price = OS_Products.instance.getUnitUpgradePrice(detail.db.unit_id, 
					                                                 category, 
					                                                 (int) detail.pd_unit.aFireSpeedEffective+1);					
					if(detail.pd_unit != null && detail.pd_unit.counter_fire_speed.isUpgradeInProgress()){
						btnBuy.gameObject.SetActive(false);
						btnComplete.gameObject.SetActive(true);					
						btnComplete.setPrice(price.complete_money_type, price.complete_price, TextManager.GetText("COMPLETE_IMMEDIATELY_TITLE"),category);
					}else{
						btnBuy.gameObject.SetActive(true);
						btnComplete.gameObject.SetActive(false);	
						
						btnBuy.setPrice(price.buy_money_type, price.buy_price, TextManager.GetText("BTN_UGRADE_TITLE"),price.getFormattedCompleteTime());
					}

				}
				
				// Fire speed values for the current, next and maximum level. These take only the
				// fire speed level, while the attack power slider above also depends on it.
				slider.setValue(OS_UnitAbilityManager.instance.getUnitFireSpeed(detail.db.unit_id, (int)this.detail.pd_unit.aFireSpeedEffective),
				                OS_UnitAbilityManager.instance.getUnitFireSpeed(detail.db.unit_id, (int)Mathf.Min((int)this.detail.pd_unit.aFireSpeedEffective+1, detail.db.levelMax)),
				                OS_UnitAbilityManager.instance.getUnitFireSpeed(detail.db.unit_id, detail.db.levelMax)
				                );
				break;
		}

		// Runs after every redraw, whichever case was drawn; StartCoroutine needs this object to
		// be active.
		StartCoroutine(coToggleCollider());
	}
	/// <summary>
	/// Waits one frame, disables the Collider on this object for one frame, then enables it again.
	/// GetComponent returns null when there is no Collider here, and .enabled would then throw.
	/// </summary>
	IEnumerator coToggleCollider(){
		yield return null;
		
		GetComponent<Collider>().enabled = false;
		yield return null;
		
		GetComponent<Collider>().enabled = true;
		yield return null;
	}

	/// <summary>
	/// Prices the next level with the same formula as doUpdatePanel, so the amount sent matches the
	/// shown button. There is no maximum check here; at the maximum, the buy button is hidden by
	/// doUpdatePanel.
	/// </summary>
	public void OnClickBuyUpgrade(){
		OS_PR_Price price = null;
		switch(category){
			case OS_PR_Unit.OS_PR_UNIT_CATEGORY.add_stock:
				// Each case adds 1 to the category's effective value, which is the same level
				// doUpdatePanel priced.
				price = OS_Products.instance.getUnitUpgradePrice(detail.db.unit_id, 
				                                                 category, 
				                                                 (int) detail.pd_unit.UnitCountEffective+1);				
				break;
			case OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_attack_power:
				price = OS_Products.instance.getUnitUpgradePrice(detail.db.unit_id, 
				                                                 category, 
				                                                 (int) detail.pd_unit.aAttackPowerEffective+1);
				break;
			case OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_moving_speed:
				price = OS_Products.instance.getUnitUpgradePrice(detail.db.unit_id, 
				                                                 category, 
				                                                 (int) detail.pd_unit.aMovingSpeedEffective+1);
				break;
			case OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_defense:
				price = OS_Products.instance.getUnitUpgradePrice(detail.db.unit_id, 
				                                                 category, 
				                                                 (int) detail.pd_unit.aDefenseEffective+1);
				break;
			case OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_attack_range:
				price = OS_Products.instance.getUnitUpgradePrice(detail.db.unit_id, 
				                                                 category, 
				                                                 (int) detail.pd_unit.aAttackRangeEffective+1);
				break;
			case OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_fire_speed:
				price = OS_Products.instance.getUnitUpgradePrice(detail.db.unit_id, 
				                                                 category, 
				                                                 (int) detail.pd_unit.aFireSpeedEffective+1);
				break;
		}
		
		// detail receives the whole price object, which is null if category matched no case.
		detail.onClickBuyUpgrade(price);
	}
	/// <summary>
	/// Same lookup as OnClickBuyUpgrade; detail's complete handler receives the same price object
	/// whose complete fields the complete button showed.
	/// </summary>
	public void OnClickBuyComplete(){
		OS_PR_Price price = null;
		switch(category){
			case OS_PR_Unit.OS_PR_UNIT_CATEGORY.add_stock:
				price = OS_Products.instance.getUnitUpgradePrice(detail.db.unit_id, 
				                                                 category, 
				                                                 (int) detail.pd_unit.UnitCountEffective+1);				
				break;
			case OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_attack_power:
				price = OS_Products.instance.getUnitUpgradePrice(detail.db.unit_id, 
				                                                 category, 
				                                                 (int) detail.pd_unit.aAttackPowerEffective+1);
				break;
			case OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_moving_speed:
				price = OS_Products.instance.getUnitUpgradePrice(detail.db.unit_id, 
				                                                 category, 
				                                                 (int) detail.pd_unit.aMovingSpeedEffective+1);
				break;
			case OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_defense:
				price = OS_Products.instance.getUnitUpgradePrice(detail.db.unit_id, 
				                                                 category, 
				                                                 (int) detail.pd_unit.aDefenseEffective+1);
				break;
			case OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_attack_range:
				price = OS_Products.instance.getUnitUpgradePrice(detail.db.unit_id, 
				                                                 category, 
				                                                 (int) detail.pd_unit.aAttackRangeEffective+1);
				break;
			case OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_fire_speed:
				price = OS_Products.instance.getUnitUpgradePrice(detail.db.unit_id, 
				                                                 category, 
				                                                 (int) detail.pd_unit.aFireSpeedEffective+1);
				break;
		}

		detail.onClickCompleteUpgrade(price);
	}

}
