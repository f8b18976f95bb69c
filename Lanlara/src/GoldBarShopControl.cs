/*
 * Drives one gold bar shop entry whose product_index is 1-based, while the GameProgressManager
 * lookups and buyGoldbar take the zero-based index product_index - 1. Start fills the price and
 * quantity labels and the sprite, then runs the event check. That check runs again each time
 * OS_SpotEventManager raises OnSpotEventUpdated while the entry is enabled. When "shop_extra_bill"
 * is valid with a positive value and the product has an event quantity, the event panel shows the
 * combined quantity. Update then counts down to the event end and hides the panel once it passes.
 */
using UnityEngine;
using DorroRix;

public class GoldBarShopControl : MonoBehaviour {
	public int product_index;
	public UILabel[] lblQty, lblEventQty, lblPrice;
	public UISprite ribbon, goldbarImg;
	public string goldbarImgFormatString;
	public GameObject pnlEventBill;
	public UILabel lblRemaining, lblEventBillQty;
	
	private System.DateTime endTime;
	void OnEnable()
	{
		// Subscribing here and removing the handler in OnDisable means that only enabled entries
		// react to event updates.
		OS_SpotEventManager.OnSpotEventUpdated += HandleOnSpotEventUpdated;
	}
	
	void OnDisable()
	{
		OS_SpotEventManager.OnSpotEventUpdated -= HandleOnSpotEventUpdated;
	}
	
	void HandleOnSpotEventUpdated ()
	{
		if( OS_SpotEventManager.instance.isEventValid("shop_extra_bill") && 
		   OS_SpotEventManager.instance.getSpotEventValue("shop_extra_bill") > 0 && 
		   GameProgressManager.GetInstance().getGoldBar_EventQty(product_index-1) > 0 )
		{
			pnlEventBill.SetActive(true);
			// Shows base plus event quantity, for example 100 and 20 display as "+120".
			lblEventBillQty.text = "+" + (GameProgressManager.GetInstance().getGoldBar_Qty(product_index-1) + GameProgressManager.GetInstance().getGoldBar_EventQty(product_index-1));
			endTime = OS_SpotEventManager.instance.getEndHour("shop_extra_bill");
		}
		else
		{
			pnlEventBill.SetActive(false);
		}
	}
	
	void Update()
	{
		// endTime stays DateTime.MinValue until an event is first seen, so no countdown runs
		// before that.
		if(endTime > System.DateTime.MinValue && pnlEventBill.activeInHierarchy)
		{
			System.TimeSpan dateDiff = endTime - MonoSingletonBase<OSTimeManager>.instance.UTCNow;
			if(dateDiff.TotalSeconds >= 0)
			{
				// The h:m:s form uses the Hours part of the span, while under an hour only minutes
				// and seconds are shown; "##" in the localized text is replaced by the
				// placeholders.
				if(dateDiff.Hours > 0)
					lblRemaining.text = string.Format(TextManager.GetText("SPOT_EVENT_TIME_REMAINING").Replace("##", "{0}:{1}:{2}"), dateDiff.Hours, dateDiff.Minutes, dateDiff.Seconds);
				else
					lblRemaining.text = string.Format(TextManager.GetText("SPOT_EVENT_TIME_REMAINING").Replace("##", "{0}:{1}"), dateDiff.Minutes, dateDiff.Seconds);
			}
			else
			{
				pnlEventBill.SetActive(false);
			}
		}
	}
	
	void Start ()
	{
		for (int i = 0; i < lblPrice.Length; ++i)
		{
			lblPrice[i].text = GameProgressManager.GetInstance().getGoldBar_Price(product_index-1);
		}
		for (int i= 0; i < lblQty.Length; ++i)
		{
			lblQty[i].text = "+" + GameProgressManager.GetInstance().getGoldBar_Qty(product_index-1);
		}
		// The format string gets the 1-based product_index, for example "{0}" with product 3 gives
		// "3".
		goldbarImg.spriteName = string.Format(goldbarImgFormatString, product_index);
		HandleOnSpotEventUpdated();
	}
	
	void onBuyGoldbar ()
	{
		// Maps products 1 through 6 to buy indices 0 through 5; any other product_index starts no
		// purchase.
		switch(product_index)
		{
		case 1:
			StartCoroutine(LanteZoManager.instance.buyGoldbar(0));
			break;
		case 2:
			StartCoroutine(LanteZoManager.instance.buyGoldbar(1));
			break;
		case 3:
			StartCoroutine(LanteZoManager.instance.buyGoldbar(2));
			break;
		case 4:
			StartCoroutine(LanteZoManager.instance.buyGoldbar(3));
			break;
		case 5:
			StartCoroutine(LanteZoManager.instance.buyGoldbar(4));
			break;
		case 6:
			StartCoroutine(LanteZoManager.instance.buyGoldbar(5));
			break;
		}
	}
	
	void onBuyGoldbar01 ()
	{
		StartCoroutine (LanteZoManager.instance.buyGoldbar (0));
	}
	
	void onBuyGoldbar02 ()
	{
		StartCoroutine (LanteZoManager.instance.buyGoldbar (1));
	}
	
	void onBuyGoldbar03 ()
	{
		StartCoroutine (LanteZoManager.instance.buyGoldbar (2));
	}
	
	void onBuyGoldbar04 ()
	{
		StartCoroutine (LanteZoManager.instance.buyGoldbar (3));
	}
	
	void onBuyGoldbar05 ()
	{
		StartCoroutine (LanteZoManager.instance.buyGoldbar (4));
	}
	
	void onBuyGoldbar06 ()
	{
		StartCoroutine (LanteZoManager.instance.buyGoldbar (5));
	}

	/// <summary>
	/// Unlike the switch handler, this overload takes the zero-based index directly.
	/// </summary>
	public void onBuyGoldbar(int n) {
		StartCoroutine (LanteZoManager.instance.buyGoldbar (n));
	}
}
