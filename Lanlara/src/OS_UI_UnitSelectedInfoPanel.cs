using UnityEngine;
using System.Collections;

/// <summary>
/// Upgrade panel of the unit picked in the unit list. It shows the unlock row for a locked unit,
/// the add-unit row while the player has none of it and the stat upgrade rows otherwise, and it
/// buys unlocks, upgrades and instant completions on the server for those rows.
/// </summary>
public class OS_UI_UnitSelectedInfoPanel : MonoBehaviour {
	public OS_UA_Unit db;
	public OS_PD_UnitLevel pd_unit;

	public GameObject pnlLocked;
	public GameObject pnlAddNew;
	public GameObject pnlUpgrade;

	void OnEnable() {
		BRANELORUnitPropWindowCell.OnUnitCellSelected	+= HandleOnUnitCellSelected;
		OS_UnitLevelCounter.OnUnitUpgradeFinished		+= HandleOnUnitUpgradeFinished;
		OS_PlayerData.OnPlayerDataUpdated				+= HandleOnPlayerDataUpdated;
	}

	void OnDisable() {
		BRANELORUnitPropWindowCell.OnUnitCellSelected	-= HandleOnUnitCellSelected;
		OS_UnitLevelCounter.OnUnitUpgradeFinished		-= HandleOnUnitUpgradeFinished;
		OS_PlayerData.OnPlayerDataUpdated				-= HandleOnPlayerDataUpdated;
	}

	void HandleOnUnitCellSelected(string unit_id) {
		db = OS_UnitAbilityManager.instance.getUnit(unit_id);
		updateContents();
	}

	void HandleOnUnitUpgradeFinished(string unit_id) {
		if (db != null && db.unit_id.Equals(unit_id)) {
			updateContents();
		}
	}

	void HandleOnPlayerDataUpdated() {
		if (db != null) {
			updateContents();
		}
	}

	/// <summary>
	/// pd_unit is null when the player has no record of the unit. While the first unit is still
	/// being added its effective count is 0, so the add-unit row stays up with its complete-now
	/// button.
	/// </summary>
	void updateContents() {
		pd_unit = OS_PlayerData.instance.getUnit(db.unit_id);

		bool locked	= OS_UnitAbilityManager.instance.isLocked(db.unit_id, pd_unit);
		bool hasNone	= pd_unit == null || pd_unit.UnitCountEffective < 1;

		pnlLocked.SetActive(locked);
		pnlAddNew.SetActive(!locked && hasNone);
		pnlUpgrade.SetActive(!locked && !hasNone);

		foreach (IUpgradeContentsPanel contents in GetComponentsInChildren<IUpgradeContentsPanel>()) {
			contents.invalidate();
		}
	}

	/// <summary>
	/// The unlock row shows the price's complete fields, so those are charged.
	/// </summary>
	public void onClickBuyUnlock(OS_PR_Price price) {
		print("onClickBuyUnlock:" + price.pr_id);
		StartCoroutine(coBuy(BRANELORServerUtil.instance.getURL_buy_unlock(price.pr_id, 1),
		                     price.complete_price, BRANELORSysUtil.ToPriceType(price.complete_money_type)));
	}

	/// <summary>
	/// Starts the timed upgrade for the buy price.
	/// </summary>
	public void onClickBuyUpgrade(OS_PR_Price price) {
		print("onClickBuyUpgrade:" + price.pr_id);
		string url = DorroRix.OSURL.addInfo("item_id", price.pr_id, "count", 1).getURL("buy_upgrade");
		StartCoroutine(coBuy(url, price.buy_price, BRANELORSysUtil.ToPriceType(price.buy_money_type)));
	}

	/// <summary>
	/// Finishes the running upgrade at once for the complete price.
	/// </summary>
	public void onClickCompleteUpgrade(OS_PR_Price price) {
		print("onClickCompleteUpgrade:" + price.pr_id);
		StartCoroutine(coBuy(BRANELORServerUtil.instance.getURL_complete_upgrade(price.pr_id, 1),
		                     price.complete_price, BRANELORSysUtil.ToPriceType(price.complete_money_type)));
	}

	/// <summary>
	/// The budget is checked here and the server is asked only when it suffices; the server's
	/// reply carries the new money and unit state. A short budget offers the shop instead.
	/// </summary>
	IEnumerator coBuy(string url, int price, GameProgressManager.PRICE_TYPE priceType) {
		if (LanteZoManager.instance.hasEnoughBudget(price, priceType)) {
			MCSWWW www = new MCSWWW(url);
			LanteZoTools.setLoading(true);
			yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
			LanteZoTools.setLoading(false);

			if (www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
				Hashtable result = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
				GameProgressManager.GetInstance().syncResult(result);
				updateContents();
			}
		} else {
			yield return StartCoroutine(LanteZoManager.instance.confirmOpenBudgetShop(priceType));
		}
	}
}
