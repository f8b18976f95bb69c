/*
 * Fills a shop cell for a skill or an item from its itemIndex and can select itself at start. For
 * skills it shows a level bar, and for items a stock count. A defaultSelected cell fires its own
 * button click as if tapped, with UIButton.current pointing at it so click handlers see this cell.
 */
using UnityEngine;

public class UIMCS_CellShopItem : MonoBehaviour {

	public enum SHOP_ITEM_TYPE {skills, items, shopitems};

	public SHOP_ITEM_TYPE shopItemType;
	public int itemIndex;

	public UIMCS_ItemSkillLevellProgressBar sldLevel;
	public PurchaseQtyLabel bulkQty;

	public UILabel lblCount;

	public UIToggle toggleBG;

	public bool defaultSelected = false;

	void Start () {	
		if(shopItemType == SHOP_ITEM_TYPE.skills)
			bulkQty.pnlBulkQty.gameObject.SetActive(false);

		setContens();

		if (defaultSelected) {
			UIButton button = GetComponent<UIButton>();
			toggleBG.Set(true);
			UIButton.current = button;
			EventDelegate.Execute(button.onClick);
		}
	}
	
	/// <summary>
	/// Message handler that refreshes the cell when its contents change.
	/// </summary>
	void onContentsUpdated()
	{
		setContens();
	}
	
	void setContens()
	{
		// Only skills and items change the display; shopitems leaves the level bar and count as
		// placed.
		if(shopItemType == SHOP_ITEM_TYPE.skills)
		{
			if(sldLevel != null)
				sldLevel.setContents(itemIndex);
			lblCount.gameObject.SetActive(false);
		}
		else if(shopItemType == SHOP_ITEM_TYPE.items)
		{
			sldLevel.gameObject.SetActive(false);
			lblCount.gameObject.SetActive(true);
			lblCount.text = GameStatManager.get_item_inStockCount(BRANELORServerUtil.instance.getItemCode(itemIndex)).ToString();
		}
	}
	
	public void onSelected()
	{
		toggleBG.Set(true);
	}
}
