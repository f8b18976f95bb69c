/*
 * Displays the price tag of a shop entry, identified by itemType and index, refreshing whenever
 * the object is enabled. It picks the price-type icon and writes the unit price, both read from
 * GameProgressManager, then shows the price panel. The budget check goes through LanteZoManager.
 */
using UnityEngine;

public class ShopItemPriceTag : MonoBehaviour {

	public UIMCS_CellShopItem.SHOP_ITEM_TYPE itemType;
	public int index;

	public UIDragPanelContents panelPrice;
	public UILabel lblPrice;
	public UISprite[] priceTypeIcons;
	

	void OnEnable(){
		onNeedUpdateContents();
	}
	void Start () {
	}
	
	bool isAffordable() {
		GameProgressManager.PRICE_TYPE price_type = GameProgressManager.GetInstance().getItemPriceType(itemType, index);
		// Item types other than items and shopitems keep a price of 0; both listed types read
		// getItemPrice with the same index.
		int price = 0;
		if(itemType==UIMCS_CellShopItem.SHOP_ITEM_TYPE.items){
			price = GameProgressManager.GetInstance().getItemPrice(index);
		}
		else if(itemType==UIMCS_CellShopItem.SHOP_ITEM_TYPE.shopitems){
			price = GameProgressManager.GetInstance().getItemPrice( index );
		}
		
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
		GameProgressManager.PRICE_TYPE price_type = GameProgressManager.GetInstance().getItemPriceType(itemType, index);
		// An invalid price type returns early and leaves the icons untouched.
		if(price_type==GameProgressManager.PRICE_TYPE.invalid) return;
		
		for (int i=0;i<priceTypeIcons.Length;i++) {
			priceTypeIcons[i].gameObject.SetActive(false);
		}
		
		// Price type N lights icon N-1 after all icons have been hidden, so only one icon shows;
		// the array needs an entry for each valid type.
		priceTypeIcons[(int)price_type-1].gameObject.SetActive(true);
	}
	
	void setPriceText(){
		// No purchase quantity multiplies this price, and unknown item types show 0.
		int price = 0;
		if(itemType==UIMCS_CellShopItem.SHOP_ITEM_TYPE.items){
			price = GameProgressManager.GetInstance().getItemPrice(index);
		}
		else if(itemType==UIMCS_CellShopItem.SHOP_ITEM_TYPE.shopitems){
			price = GameProgressManager.GetInstance().getItemPrice(index);
		}
		lblPrice.text = (price).ToString(AppConfig.kScoreFormat);
		
		
	}
}
