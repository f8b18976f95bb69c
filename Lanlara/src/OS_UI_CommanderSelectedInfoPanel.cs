using UnityEngine;
using System.Collections;

/// <summary>
/// Info panel of the commander picked in the commander list. The upgrade views below it read the
/// picked commander from pd_commander. It shows the special level upgrade row while no upgrade
/// runs (none at the top special level) and the upgrade-in-progress view while one does, and buys
/// the upgrade and its instant completion on the server.
/// </summary>
public class OS_UI_CommanderSelectedInfoPanel : MonoBehaviour {
	public OS_PD_CommanderInfo pd_commander;

	public GameObject pnlUpgrade;
	public GameObject pnlInProgress;
	public UIMCS_TimedUpgradePriceBtn btnUpgrade;

	void OnEnable() {
		BRANELORPlayerPropWindowCell.OnCommanderCellSelected += HandleOnCommanderCellSelected;
		OS_PD_CommanderInfo.OnCommanderSLUpgradeFinished += HandleOnCommanderSLUpgradeFinished;
	}

	void OnDisable() {
		BRANELORPlayerPropWindowCell.OnCommanderCellSelected -= HandleOnCommanderCellSelected;
		OS_PD_CommanderInfo.OnCommanderSLUpgradeFinished -= HandleOnCommanderSLUpgradeFinished;
	}

	/// <summary>
	/// Takes the picked commander from the player's inventory and has every upgrade view under the
	/// panel redraw for it.
	/// </summary>
	void HandleOnCommanderCellSelected(string inventory_id) {
		pd_commander = OS_PlayerData.instance.getCommander(inventory_id);
		updateContents();
	}

	void HandleOnCommanderSLUpgradeFinished(string inventory_id, float new_level) {
		if (pd_commander != null && pd_commander.inventory_id.Equals(inventory_id)) {
			updateContents();
		}
	}

	/// <summary>
	/// The upgrade row offers the next special level for its buy price and time.
	/// </summary>
	void updateContents() {
		bool running = pd_commander.isUpgradeInProgress();
		bool full = OS_CommanderDB.instance.isSpecialLevelFullUp(pd_commander);
		pnlUpgrade.SetActive(!running && !full);
		pnlInProgress.SetActive(running);
		if (!running && !full) {
			OS_PR_Price price = nextPrice();
			btnUpgrade.setPrice(price.buy_money_type, price.buy_price, TextManager.GetText("BTN_UGRADE_TITLE"), price.getFormattedCompleteTime());
		}

		foreach (IUpgradeContentsPanel contents in GetComponentsInChildren<IUpgradeContentsPanel>()) {
			contents.invalidate();
		}
	}

	/// <summary>
	/// The price of the special level above the effective one: the level being bought, or the one
	/// the running upgrade reaches.
	/// </summary>
	OS_PR_Price nextPrice() {
		return OS_Products.instance.getCommanderSLUpgradePrice(pd_commander.commander_id, (int)pd_commander.SpecialLevelEffective + 1);
	}

	public void onClickBuyUpgrade() {
		OS_PR_Price price = nextPrice();
		string url = DorroRix.OSURL.addInfo("item_id", price.pr_id, "count", 1, "inventory_id", pd_commander.inventory_id).getURL("buy_upgrade");
		StartCoroutine(coBuy(url, price.buy_price, BRANELORSysUtil.ToPriceType(price.buy_money_type)));
	}

	public void onClickCompleteUpgrade() {
		OS_PR_Price price = nextPrice();
		StartCoroutine(coBuy(BRANELORServerUtil.instance.getURL_complete_upgrade(price.pr_id, 1),
		                     price.complete_price, BRANELORSysUtil.ToPriceType(price.complete_money_type)));
	}

	/// <summary>
	/// As the unit panel: the server is asked only when the budget suffices, else the shop is offered.
	/// Its answer rebuilds the commander list, which picks this commander again.
	/// </summary>
	IEnumerator coBuy(string url, int price, GameProgressManager.PRICE_TYPE priceType) {
		if (LanteZoManager.instance.hasEnoughBudget(price, priceType)) {
			MCSWWW www = new MCSWWW(url);
			LanteZoTools.setLoading(true);
			yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
			LanteZoTools.setLoading(false);

			if (www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
				GameProgressManager.GetInstance().syncResult((Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text));
			}
		} else {
			yield return StartCoroutine(LanteZoManager.instance.confirmOpenBudgetShop(priceType));
		}
	}
}
