using UnityEngine;

/// <summary>
/// One item shown inside a supply box card: its picture, name and quantity.
/// </summary>
public class UIMCS_SupplyBoxItemPanel : MonoBehaviour {

	public UISprite	spriteThumb;
	public UILabel	lblName;
	public UILabel	lblQty;

	/// <summary>
	/// The quantity reads with a leading x, e.g. 1500 coins read "x1,500".
	/// </summary>
	public void setInfo(SupplyBoxItem item) {
		spriteThumb.spriteName	= item.pr_thumb;
		lblName.text			= item.name;
		lblQty.text				= "x" + item.qty.ToString(AppConfig.kScoreFormat);
	}
}
