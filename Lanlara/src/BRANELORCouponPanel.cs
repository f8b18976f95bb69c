/*
 * Hides the coupon panel unless the server config's showCoupons is 1. The coroutine opens a coupon
 * input box, waits for its show to finish, then closes it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DorroRix;


public class BRANELORCouponPanel : MonoBehaviour {

	void Start (){
		if( MonoSingletonBase<BRANELORServerGameSettingConfigManager>.instance.config.showCoupons == 1 )
		{
		}
		else
		{
			gameObject.SetActive(false);
		}
	}


	private IEnumerator onClickCoupon()
	{
		UIMCSMessageBox win = BRANELORSysUtil.createUI<UIMCSMessageBox>("panel coupon input");
		yield return StartCoroutine( win.show() );
		win.close();
	}
}
