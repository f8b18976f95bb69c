/*
 * On Start, sets the checkbox to whether GameProgressManager reports this item tag as equipped.
 */
using UnityEngine;

public class ShopItemPanelCheckBox : MonoBehaviour {
	public UICheckbox checkbox;
	public EquipTag.ITEM_TAG itemId;

	void Start () {
		onNeedUpdateContents();
	}
	
	void onNeedUpdateContents(){
		checkbox.value = GameProgressManager.GetInstance().isItemEquipped(itemId);
	}
}
