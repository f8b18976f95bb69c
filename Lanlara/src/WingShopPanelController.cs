/*
 * Switches between an inbox panel and an ask panel when a tab is selected, showing one and hiding
 * the other. It listens for the logout event only while enabled.
 */
using UnityEngine;

public class WingShopPanelController : MonoBehaviour {
	
	public UICheckbox tab_inbox;
	public UICheckbox tab_ask;
	
	public GameObject uiPanelInbox;
	public GameObject uiPanelAsk;
	
	public void OnEnable() {
		KakaoManager.OnLogout += onLogout;
	}
	public void OnDisable() {
		// Unsubscribing here stops the static event from keeping a reference to a disabled
		// controller.
		KakaoManager.OnLogout -= onLogout;
	}
	public void onLogout() {
	}
	
	void onTabInbox (bool selected) {
		if(selected) {
			print("onTabInbox");
			uiPanelInbox.SetActive(true);
			uiPanelAsk.SetActive(false);
		}
	}
	
	void onTabAsk (bool selected) {
		if(selected) {
			print("onTabAsk");
			uiPanelInbox.SetActive(false);
			uiPanelAsk.SetActive(true);
		}
	}
	
}
