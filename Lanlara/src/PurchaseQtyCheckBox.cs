/*
 * At Start, the toggle is checked when the purchase quantity is above 1, so 2 checks it and 1
 * leaves it unchecked.
 */
using UnityEngine;

public class PurchaseQtyCheckBox : MonoBehaviour
{
	public UIToggle chk;
	void Start()
	{
		onContentsUpdated();
	}
	void onContentsUpdated()
	{
		chk.Set(LanteZoManager.instance.getPurchaseQty() > 1,false);
	}
}
