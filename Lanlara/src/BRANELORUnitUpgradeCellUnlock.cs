/*
 * Shows the unlock condition and unlock price for the unit held by the enclosing
 * OS_UI_UnitSelectedInfoPanel, and passes an unlock purchase to that panel. The panel refreshes
 * when invalidate is called, or when the commander upgrade-finished event fires while this
 * component is enabled.
 */
using UnityEngine;

public class BRANELORUnitUpgradeCellUnlock : MonoBehaviour, IUpgradeContentsPanel
{
	public UIMCS_TimedUpgradePriceBtn btnUnlock;

	public UILabel lblUnlockCondition;

	public string fmtUnlockCondition;

	private OS_UI_UnitSelectedInfoPanel detail;

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps the static event from calling this
    /// component while it is disabled.
    /// </summary>
    private void OnEnable()
    {
        OS_PD_CommanderInfo.OnCommanderSLUpgradeFinished +=
            HandleOnCommanderSLUpgradeFinished;
    }
    private void OnDisable()
    {
        OS_PD_CommanderInfo.OnCommanderSLUpgradeFinished -=
            HandleOnCommanderSLUpgradeFinished;
    }

    /// <summary>
    /// Both arguments are ignored, so any commander's upgrade refreshes the panel.
    /// </summary>
    void HandleOnCommanderSLUpgradeFinished(string commander_id, float new_level)
    {
        print("HandleOnCommanderSLUpgradeFinished");
        doUpdatePanel();
    }


	public void invalidate()
	{
		doUpdatePanel();
	}

	private void Start()
	{
		detail = NGUITools.FindInParents<OS_UI_UnitSelectedInfoPanel>(base.gameObject);
	}

	private void doUpdatePanel()
	{
		// The parent is looked up again on every refresh, so this works even if invalidate runs
		// before Start.
		detail = NGUITools.FindInParents<OS_UI_UnitSelectedInfoPanel>(base.gameObject);
		print(detail.db.unit_id);
		// The title key is built from the condition, e.g. a condition of 2 looks up
		// UNLOCK_CONDITION_2_TITLE.
		lblUnlockCondition.text = string.Format(TextManager.GetText(fmtUnlockCondition), TextManager.GetText("UNLOCK_CONDITION_" + detail.db.unlock_condition + "_TITLE"), detail.db.unlock_coindition_val);
		OS_PR_Price price = OS_Products.instance.getUnitUpgradePrice(detail.db.unit_id, OS_PR_Unit.OS_PR_UNIT_CATEGORY.unlock, 0);
		this.btnUnlock.setPrice(price.complete_money_type, price.complete_price, TextManager.GetText("UNLOCK_NOW_TITLE"), string.Empty);
	}

	public void OnClickUnlock()
	{
		// Relies on detail having been set by Start or a refresh. The price lookup passes 1 here,
		// where the display passes 0.
		OS_PR_Price price = OS_Products.instance.getUnitUpgradePrice(this.detail.db.unit_id, OS_PR_Unit.OS_PR_UNIT_CATEGORY.unlock, 1);
		this.detail.onClickBuyUnlock(price);
	}
}
