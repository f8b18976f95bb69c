/*
 * Shows the price of one item, chosen by item_index in the items category, each time the object is
 * enabled. The price-type icon and unit price come from GameProgressManager; the purchase quantity
 * and the budget check come from LanteZoManager.
 */
using UnityEngine;

public class ShopItemPanelStockItem : MonoBehaviour {
	public int item_index;
	public UILabel nextLevelToBuy;

	public UIDragPanelContents panelPrice;
	public UILabel lblPrice;
	public UISprite[] priceTypeIcons;
	
	public UIImageButton btnUpgrade;
	public UILabel upgradeTitle;

	void OnEnable(){
		onNeedUpdateContents();
	}
	void Start () {
	}

	/// <summary>
	/// Checks the single-unit price of item_index against the budget in its price type.
	/// </summary>
	bool isAffordable() {
		GameProgressManager.PRICE_TYPE price_type = GameProgressManager.GetInstance().getItemPriceType(UIMCS_CellShopItem.SHOP_ITEM_TYPE.items, item_index);
		int price = GameProgressManager.GetInstance().getItemPrice(item_index);
		return LanteZoManager.instance.hasEnoughBudget(price, price_type );

	}

	void onNeedUpdateContents(){
		if (isAffordable()) {
			setPriceIcon();
			setPriceText();
			panelPrice.gameObject.SetActive(true);
			
		} else {
			setPriceIcon();
			setPriceText();
			panelPrice.gameObject.SetActive(true);
		}
	}
	
	void setPriceIcon(){
		GameProgressManager.PRICE_TYPE price_type = GameProgressManager.GetInstance().getItemPriceType(UIMCS_CellShopItem.SHOP_ITEM_TYPE.items, item_index);
		print (" ************** pricetype:" + price_type);
		// An invalid price type returns before any icon changes, so the previously shown icons
		// stay.
		if(price_type==GameProgressManager.PRICE_TYPE.invalid) return;
		
		for (int i=0;i<priceTypeIcons.Length;i++) {
			priceTypeIcons[i].gameObject.SetActive(false);
		}
		
		// Icons are indexed by price type minus one, so enum value 1 lights priceTypeIcons[0]. All
		// icons are hidden first, so only one shows.
		priceTypeIcons[(int)price_type-1].gameObject.SetActive(true);
	}
	
	void setPriceText(){
		// The shown total is the unit price times the purchase quantity; for example, 150 × 3 =
		// 450, formatted with the score format.
		int price = GameProgressManager.GetInstance().getItemPrice(item_index) * LanteZoManager.instance.getPurchaseQty();
		lblPrice.text = (price).ToString(AppConfig.kScoreFormat);
	}
}
