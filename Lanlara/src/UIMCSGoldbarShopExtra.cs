using UnityEngine;
using System.Collections;

/// <summary>
/// Message box offering one gold bar product on its own, set by the remote level for this OS
/// (shop_bill_extra). The product is one of the gold bar shop's, named by its store key, and is
/// bought the same way.
/// </summary>
public class UIMCSGoldbarShopExtra : UIMCSMessageBox {

	public UILabel lblQty;
	public UILabel lblPrice;

	private string productKey;

	/// <summary>
	/// The product has the fields of a gold bar shop product: "key", "qty" and "price" (as shown,
	/// e.g. "$0.99").
	/// </summary>
	public void setProduct(Hashtable product) {
		productKey		= product["key"].ToString();
		lblQty.text		= "+" + product["qty"].ToString();
		lblPrice.text	= product["price"].ToString();
	}

	/// <summary>
	/// Called by the buy button. The purchase goes through the gold bar shop's product of the same
	/// key; LanteZoManager closes this box when the purchase ends.
	/// </summary>
	void onBuyGoldbar() {
		int cnt = GameProgressManager.GetInstance().getGoldBarProductCnt();
		for (int i = 0; i < cnt; i++) {
			if (GameProgressManager.GetInstance().getGoldBar_ProductKey(i).Equals(productKey)) {
				StartCoroutine(LanteZoManager.instance.buyGoldbar(i));
				return;
			}
		}
		print("goldbar extra: no gold bar product " + productKey);
	}
}
