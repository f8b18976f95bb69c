/*
 * Shows one item's in-stock count in a label, read once when the component starts.
 */
using UnityEngine;

public class ShopItemQtyInStock : MonoBehaviour {
	public EquipTag.ITEM_TAG    item_id;
	public UILabel              lblQty;
	
	// Use this for initialization
	void Start () {
		
		onNeedUpdateContents();
	}
	void onNeedUpdateContents(){
		lblQty.text = GameStatManager.get_item_inStockCount(item_id.ToString()).ToString();
	}
}
