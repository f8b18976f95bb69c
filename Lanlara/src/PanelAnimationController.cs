/*
 * Toggles a panel by message. shown(bool) sets the active state of the GameObject and
 * modalBlockPanel directly, while showa passes the animation flag instead. Showing first
 * broadcasts updateState to the children. onNavBackPanel also notifies KakaoLBManager.
 */
using UnityEngine;

public class PanelAnimationController : MonoBehaviour {
	public GameObject modalBlockPanel;

	void Start() {
	}

	public void showa(bool bshow) {		
		show(bshow, true);
	}

	public void shown(bool bshow) {		
		show(bshow, false);
	}

	void show(bool show, bool animation)
	{
		if(show) {
			gameObject.BroadcastMessage("updateState", SendMessageOptions.DontRequireReceiver);
		}


		if(animation) {
		} else {
			if(modalBlockPanel) {
				modalBlockPanel.SetActive(show);
			}
			gameObject.SetActive(show);
		}
	}

	public void onClosePanel() {
		showa(false);
	}

	public void onNavBackPanel() {
		showa(false);
		KakaoLBManager.instance.onNavBackPanel();
	}

	void onModalOut() {
		if(modalBlockPanel) {
			modalBlockPanel.SetActive(false);
		}
	}
}
