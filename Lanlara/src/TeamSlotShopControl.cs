using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The team slot shop: sells the next slot, at the price of OS_Products.teamSlotPrices whose index
/// is the player's slot count (the slot of that level plus one), like the instructor shop.
/// </summary>
public class TeamSlotShopControl : MonoBehaviour {
	public UILabel[] lblQty;
	public UIMCS_TimedUpgradePriceBtn btnBuy;
	public OS_UI_UpgradeSlider slider;
	public GameObject pnlNoMaxOnly;
	public GameObject pnlMaxOnly;

	void Start () {
		int index = (int)OS_TeamSlotManager.instance.maxCount;
		int max = OS_Products.instance.teamSlotPrices.prices.Length;
		if (OS_TeamSlotManager.instance.isFullCnt()) {
			slider.setValue(index, index, max);
			pnlNoMaxOnly.SetActive(false);
			pnlMaxOnly.SetActive(true);
		} else {
			pnlNoMaxOnly.SetActive(true);
			pnlMaxOnly.SetActive(false);
			for (int i = 0; i < lblQty.Length; ++i) {
				lblQty[i].text = "+1";
			}
			OS_PR_Price price = OS_Products.instance.teamSlotPrices.prices[index];
			btnBuy.setPrice((GameProgressManager.PRICE_TYPE)Enum.Parse(typeof(GameProgressManager.PRICE_TYPE), price.buy_money_type), price.buy_price);
			slider.setValue(index, index + 1, max);
		}
	}

	public void onBuyTeamSlot() {
		OS_PR_Price product = OS_Products.instance.teamSlotPrices.prices[(int)OS_TeamSlotManager.instance.maxCount];
		StartCoroutine(coOnBuyTeamSlot(product));
	}

	/// <summary>
	/// As the other shops: the budget is checked here first, and a shortfall offers the shop of
	/// that money.
	/// </summary>
	IEnumerator coOnBuyTeamSlot(OS_PR_Price product) {
		GameProgressManager.PRICE_TYPE priceType = BRANELORSysUtil.ToPriceType(product.buy_money_type);
		if (LanteZoManager.instance.hasEnoughBudget(product.buy_price, priceType)) {
			MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_buy_team_slot(product.pr_id, 1));
			LanteZoTools.setLoading(true);
			yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
			LanteZoTools.setLoading(false);
			if (www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
				GameProgressManager.GetInstance().syncResult((Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text));
				LanteZoManager.instance.toast(TextManager.GetText("TEAM_SLOT_BUY_OK_TITLE"), TextManager.GetText("TEAM_SLOT_BUY_OK_BODY"));
				GetComponent<UIMCSMessageBox>().cancelDialog();
			}
		} else {
			UIMCSMessageBox box = LanteZoTools.createMsgBox(LanteZoManager.instance.notEnoughBudgetTitle(priceType),
				LanteZoManager.instance.notEnoughBudgetConfirmMessage(priceType), TextManager.GetText("YES"), TextManager.GetText("NO"));
			yield return StartCoroutine(box.show());
			UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT result = box.dialogResult;
			box.close();
			if (result == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive) {
				LanteZoManager.instance.openBudgetShop(priceType);
			}
		}
	}
}
