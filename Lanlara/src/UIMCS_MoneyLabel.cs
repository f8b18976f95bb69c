using UnityEngine;

/// <summary>
/// Label showing how many coins or gold bars the player holds; LanteZoManager refreshes every one
/// of them whenever the money changes.
/// </summary>
public class UIMCS_MoneyLabel : MonoBehaviour {

	public GameProgressManager.PRICE_TYPE moneyType;
	public UILabel lblMoney;

	void Start() {
		onContentsUpdated();
	}

	/// <summary>
	/// Shows the money in hand, net of spending not yet committed, e.g. 12500 reads "12,500".
	/// </summary>
	public void onContentsUpdated() {
		int money = moneyType == GameProgressManager.PRICE_TYPE.bills ?
			LanteZoManager.instance.getBillsInPossesion() :
			LanteZoManager.instance.getCoinsInPossesion();

		lblMoney.text = money.ToString(AppConfig.kScoreFormat);
	}
}
