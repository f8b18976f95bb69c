using UnityEngine;

/// <summary>
/// Price button of a commander upgrade: the price and the icon of the money it is paid in.
/// </summary>
public class UIMCS_PlayerPropPriceBtn : MonoBehaviour {

	public UILabel lblPrice;
	public UISprite[] priceTypeIcons;

	/// <summary>
	/// priceType must name a PRICE_TYPE member; icon i stands for PRICE_TYPE value i+1.
	/// </summary>
	public void setPrice(string priceType, int price) {
		lblPrice.text = price.ToString(AppConfig.kScoreFormat);

		for (int i = 0; i < priceTypeIcons.Length; i++) {
			priceTypeIcons[i].gameObject.SetActive(false);
		}

		priceTypeIcons[((int)BRANELORSysUtil.ToPriceType(priceType)) - 1].gameObject.SetActive(true);
	}
}
