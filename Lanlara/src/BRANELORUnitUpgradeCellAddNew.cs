/*
 * Offers adding a first stock of the selected unit. Texts come from TextManager keys with
 * ##UNIT_NAME## replaced by the unit's name. Every price is the add_stock price for level 1,
 * whatever the current count. The complete button replaces the buy button while the unit-count
 * counter reports an upgrade in progress. Unlike the category cells, pd_unit may be null here, and
 * the buy button then shows.
 */
using UnityEngine;
using System;

public class BRANELORUnitUpgradeCellAddNew:MonoBehaviour, IUpgradeContentsPanel{
	public UIMCS_TimedUpgradePriceBtn btnBuy;
	public UIMCS_CompletePriceBtn btnComplete;

	public UILabel lblTitle;
	public UILabel lblDescription;
	public UILabel lblSubTitle;

	/// <summary>
	/// Text keys for TextManager.GetText, not display text; each result gets ##UNIT_NAME##
	/// replaced.
	/// </summary>
	public string db_title;
	public string db_description;
	public string db_subtitle;
	public UILabel lblTargetLevel;
	/// <summary>
	/// The enclosing info panel, found in Start and again on each redraw. The click handlers read
	/// it, so one of these must have run first.
	/// </summary>
	OS_UI_UnitSelectedInfoPanel detail;
	void OnEnable(){
		OS_PD_CommanderInfo.OnCommanderSLUpgradeFinished += HandleOnCommanderSLUpgradeFinished;
	}
	void OnDisable(){
		OS_PD_CommanderInfo.OnCommanderSLUpgradeFinished -= HandleOnCommanderSLUpgradeFinished;
	}
	void HandleOnCommanderSLUpgradeFinished (string commander_id, float new_level)
	{
		print("HandleOnCommanderSLUpgradeFinished");
		doUpdatePanel();
	}
	
	public void invalidate (){
		doUpdatePanel();
	}
	// Use this for initialization
	void Start () {
		detail = NGUITools.FindInParents<OS_UI_UnitSelectedInfoPanel>(this.gameObject);
	}
	void doUpdatePanel(){
		// db must be non-null, since the texts and the price lookup all use it.
		detail = NGUITools.FindInParents<OS_UI_UnitSelectedInfoPanel>(this.gameObject);
print(detail.db.unit_id);
		this.lblTitle.text = TextManager.GetText(db_title).Replace("##UNIT_NAME##", detail.db.UnitName);
		this.lblDescription.text = TextManager.GetText(db_description).Replace("##UNIT_NAME##", detail.db.UnitName);
		this.lblSubTitle.text = TextManager.GetText(db_subtitle).Replace("##UNIT_NAME##", detail.db.UnitName);

		//===========target level
		lblTargetLevel.text = "0";
		//=========buttons

		
		if(detail.pd_unit != null && detail.pd_unit.counter_unit_count.isUpgradeInProgress()){
			btnBuy.gameObject.SetActive(false);
			btnComplete.gameObject.SetActive(true);
			// Level 1 is fixed, so the price shown does not change as the player's count grows.
			OS_PR_Price price = OS_Products.instance.getUnitUpgradePrice(detail.db.unit_id, OS_PR_Unit.OS_PR_UNIT_CATEGORY.add_stock, 1);
			btnComplete.setPrice(price.complete_money_type, price.complete_price, 
			                     	TextManager.GetText("COMPLETE_IMMEDIATELY_TITLE"),
			                     	OS_PR_Unit.OS_PR_UNIT_CATEGORY.add_stock);
		}else{
			btnBuy.gameObject.SetActive(true);
			btnComplete.gameObject.SetActive(false);
			OS_PR_Price price = OS_Products.instance.getUnitUpgradePrice(detail.db.unit_id, 
			                                                             OS_PR_Unit.OS_PR_UNIT_CATEGORY.add_stock, 1);
			btnBuy.setPrice(price.buy_money_type, price.buy_price, TextManager.GetText("ADD_UNIT_TITLE"),price.getFormattedCompleteTime());
		}

		
		
	}
	public void OnClickBuyUpgrade(){
		OS_PR_Price price = OS_Products.instance.getUnitUpgradePrice(detail.db.unit_id, OS_PR_Unit.OS_PR_UNIT_CATEGORY.add_stock, 1 );

		detail.onClickBuyUpgrade(price);
		
	}
	public void OnClickBuyComplete(){
		OS_PR_Price price = null;
		price = OS_Products.instance.getUnitUpgradePrice(detail.db.unit_id, 
		                                                 OS_PR_Unit.OS_PR_UNIT_CATEGORY.add_stock, 
		                                                 1);			
		detail.onClickCompleteUpgrade(price);
	}
}
