/*
 * Fills the coin shop's quantity and price labels from game progress data on start. Each of seven
 * button handlers starts a purchase coroutine for a fixed product index from 0 to 6.
 */
using UnityEngine;

public class CoinlShopControl : MonoBehaviour {

    public UILabel[] lblQty;
    public UILabel[] lblPrice;
	
    // Use this for initialization
    void Start () {
        // lblPrice needs at least as many entries as lblQty, because the same loop index reads
        // both arrays.
        for (int i = 0; i < lblQty.Length; ++i)
        {
            lblQty[i].text = "+" + GameProgressManager.GetInstance().getCoinShop_Qty(i).ToString(AppConfig.kScoreFormat);
            lblPrice[i].text = GameProgressManager.GetInstance().getCoinShop_Price(i).ToString(AppConfig.kScoreFormat);
        }
	}
    /// <summary>
    /// Each handler's number is one more than the index it passes to buyCoin; for example,
    /// onBuyCoin01 buys index 0.
    /// </summary>
    void onBuyCoin01()
    {
        StartCoroutine( LanteZoManager.instance.buyCoin(0));
    }


	void onBuyCoin02() {
		StartCoroutine(LanteZoManager.instance.buyCoin(1));
	}


	void onBuyCoin03() {
		StartCoroutine(LanteZoManager.instance.buyCoin(2));
	}


	void onBuyCoin04() {
		StartCoroutine(LanteZoManager.instance.buyCoin(3));
	}


	void onBuyCoin05() {
		StartCoroutine(LanteZoManager.instance.buyCoin(4));
	}


	void onBuyCoin06() {
		StartCoroutine(LanteZoManager.instance.buyCoin(5));
	}


	void onBuyCoin07() {
		StartCoroutine(LanteZoManager.instance.buyCoin(6));
	}
}
