/*
 * Lets the player type a coupon code and redeem it on the server. The button is enabled only for
 * codes of three or more characters. The coroutine sends the lowercased code, applies the returned
 * game state, and shows the server's message with a choice to enter another code or close.
 */
using UnityEngine;
using System.Collections;
using DorroRix;

public class OS_CouponInput : MonoBehaviour {

	public UIInput input;
	public UIButton btnInput;

	void Awake () {
	
	}

	void Start () {
	
	}

	void Update () {
		btnInput.isEnabled = input.value.Length >= 3;

	}

	IEnumerator onClickCouponInput() {

		input.value = input.value.ToLower();

		yield return null;
		LanteZoTools.setLoading(true);
		string url = OSURL.addInfo("coupon_code", input.value).getURL("coupon_input");
		MCSWWW www = new MCSWWW(url);
		LanteZoTools.setLoading(true);
		yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));

		// Only an ok status decodes the reply. syncResult applies the returned state before the
		// coupon_ret message is shown; any other status goes straight to clearing the loading
		// indicator.
		if(www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
			Hashtable ht = (Hashtable) DorroRix.MiniJSON.jsonDecode(www.www.text);
			GameProgressManager gpm = GameProgressManager.GetInstance();
			gpm.syncResult(ht);

			Hashtable ht_msg = ht["coupon_ret"] as Hashtable;

			UIMCSMessageBox msgbox = LanteZoTools.createMsgBox("COUPON_INPUT_TITLE", ht_msg["msg"] as string, 
			                                                  TextManager.GetText("ENTER_ANOTHER_COUPON"), 
			                                                  TextManager.GetText("CLOSE"));
			yield return StartCoroutine(msgbox.show());
			UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT r = msgbox.dialogResult;
			msgbox.close();
			// Positive clears the field for another code. Otherwise this closes a UIMCSMessageBox
			// on this same GameObject, which must carry one.
			if(r == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive) {
				input.value = string.Empty;
			} else {
				GetComponent<UIMCSMessageBox>().close();
			}
		}
		
		LanteZoTools.setLoading(false);
		yield return null;
	}
}
