/*
 * Holds the price label, price-type icon sprites and item tag for a stat-upgrade buy button.
 */
using UnityEngine;
using System.Collections;

public class StatUpgradeBuyItem : MonoBehaviour {
	public UILabel lblPrice;
	public UISprite[] priceTypeIcons;
	public string itemTag; // ID

	// Use this for initialization
	void Start () {
	
	}
	

	bool isAffordable() {
		return false;
	}

	IEnumerator onClickBuyItem() {
		yield return null;
	}
}
