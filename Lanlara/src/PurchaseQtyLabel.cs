using UnityEngine;

/// <summary>
/// The bulk quantity part of a shop cell; cells that do not sell in bulk hide its panel.
/// </summary>
public class PurchaseQtyLabel : MonoBehaviour {
	public UIPanel pnlBulkQty;
}
