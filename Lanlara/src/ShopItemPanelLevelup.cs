/*
 * Holds the labels, price panel, price-type icons, upgrade button and info panel of a shop item's
 * level-up view, plus an active plane index.
 */
using UnityEngine;

public class ShopItemPanelLevelup : MonoBehaviour {
	public UILabel nextLevelToBuy;
	public UILabel currentLevel;
	
	public UIDragPanelContents panelPrice;
	public UILabel lblPrice;
	public UISprite[] priceTypeIcons;
	
	public UIImageButton btnUpgrade;
	public UILabel upgradeTitle;
	public UIPanel panelUpgradeInfo;

	int activePlaneIndex;
	
	void Start () {
	}

	void onNeedUpdateContents(){
	}

	void setPriceIcon(){
	}
	
	void setPriceText(){
	}
}
