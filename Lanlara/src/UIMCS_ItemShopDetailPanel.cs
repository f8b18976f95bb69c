using UnityEngine;

/// <summary>
/// Detail of the item or skill picked in the item shop: its name and the price of buying it (for
/// a skill, of its next level). The shop buys whatever ItemType and ItemIndex name.
/// </summary>
public class UIMCS_ItemShopDetailPanel : MonoBehaviour {

	public UILabel		lblTitle;
	public UILabel		lblLevel;
	public UILabel		lblPrice;
	public UISprite[]	priceTypeIcons;
	public GameObject	pnlPrice;
	public GameObject	pnlMaxLevel;

	public UIMCS_CellShopItem.SHOP_ITEM_TYPE ItemType { get; private set; }
	public int ItemIndex { get; private set; }

	public void setItemDetails(UIMCS_CellShopItem.SHOP_ITEM_TYPE itemType, int index) {
		ItemType	= itemType;
		ItemIndex	= index;

		GameProgressManager.PRICE_TYPE priceType = GameProgressManager.GetInstance().getItemPriceType(itemType, index);

		if (itemType == UIMCS_CellShopItem.SHOP_ITEM_TYPE.items) {
			lblTitle.text = TextManager.GetText("ITEM_TITLE_" + BRANELORServerUtil.instance.getItemCode(index));
			lblLevel.text = string.Empty;
			showPrice(GameProgressManager.GetInstance().getItemPrice(index), priceType);
		} else {
			// A skill is priced at the level it would be raised to; at the top level there is
			// nothing left to buy.
			int level = GameProgressManager.GetInstance().getSkillLevel(index);
			lblTitle.text = TextManager.GetText("SKILL_TITLE_" + BRANELORServerUtil.instance.getSkillCode(index));
			lblLevel.text = "LV." + level;

			if (GameProgressManager.GetInstance().isSkillFullyUpgraded(index)) {
				pnlPrice.SetActive(false);
				pnlMaxLevel.SetActive(true);
			} else {
				showPrice(GameProgressManager.GetInstance().getSkillUpgradePrice(index, level + 1), priceType);
			}
		}
	}

	/// <summary>
	/// As on the price buttons, icon i stands for PRICE_TYPE value i+1.
	/// </summary>
	void showPrice(int price, GameProgressManager.PRICE_TYPE priceType) {
		pnlPrice.SetActive(true);
		pnlMaxLevel.SetActive(false);

		lblPrice.text = price.ToString(AppConfig.kScoreFormat);
		for (int i = 0; i < priceTypeIcons.Length; i++) {
			priceTypeIcons[i].gameObject.SetActive(i == (int)priceType - 1);
		}
	}
}
