using UnityEngine;

/// <summary>
/// The ticket shop's packs, bought with gold bars: label i and onBuyTicket0(i+1) are pack i of the
/// level's shop_ticket.
/// </summary>
public class TicketShopControl : MonoBehaviour {

	public UILabel[] lblQty;
	public UILabel[] lblPrice;

	void Start () {
		for (int i = 0; i < lblQty.Length; ++i) {
			lblQty[i].text = "+" + GameProgressManager.GetInstance().getFuelShop_Qty(i).ToString(AppConfig.kScoreFormat);
			lblPrice[i].text = GameProgressManager.GetInstance().getFuelShop_Price(i).ToString(AppConfig.kScoreFormat);
		}
	}

	void onBuyTicket01() {
		StartCoroutine(LanteZoManager.instance.buyTicket(0));
	}

	void onBuyTicket02() {
		StartCoroutine(LanteZoManager.instance.buyTicket(1));
	}

	void onBuyTicket03() {
		StartCoroutine(LanteZoManager.instance.buyTicket(2));
	}
}
