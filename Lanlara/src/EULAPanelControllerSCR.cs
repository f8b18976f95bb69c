/*
 * A two-checkbox EULA dialog with two scrollable image panels. show loads every EULA_imgLoader in
 * both panels once, with the host scene's loading indicator on, and cycles each scroll view off
 * and on across frames before resetting their positions. It then polls until both toggles are
 * checked, records agreement and sets a positive result. setInfoShareReAgreement locks the first
 * box on and clears the second, so only the second still needs consent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EULAPanelControllerSCR : UIMCSMessageBox {
	
	public UIToggle chkAgreed1;
	public UIToggle chkAgreed2;

	public UIScrollView scrollPanel1;
	public UIScrollView scrollPanel2;

	public bool contentsLoaded;

	public void OnEnable() {
	}

	public void OnDisable() {
		base.OnDisable();
	}

	// Use this for initialization
	void Start () {
		base.Start();

		contentsLoaded = false;
	}

	public void setInfoShareReAgreement() {
		chkAgreed1.Set(true, false);
		chkAgreed1.GetComponent<UIButton>().isEnabled = false;

		chkAgreed2.Set(false, false);
	}

	IEnumerator coLoadContents() {
		// Images load one at a time, all of panel one and then all of panel two.
		foreach( EULA_imgLoader loader in scrollPanel1.GetComponentsInChildren<EULA_imgLoader>()) {
			yield return StartCoroutine( loader.loadImg() );
		}

		foreach( EULA_imgLoader loader in scrollPanel2.GetComponentsInChildren<EULA_imgLoader>()) {
			yield return StartCoroutine( loader.loadImg() );
		}
	}

	public IEnumerator show() {
		fireWinOpen();
		doShowEffect();

		hostSceneControllerGameObject.BroadcastMessage("setLoading",true, SendMessageOptions.DontRequireReceiver);
		btnPressed = false;

		// contentsLoaded makes later shows skip the image loading.
		if(!contentsLoaded) {
			yield return StartCoroutine(coLoadContents());
			contentsLoaded = true;
		}

		// Each view is turned off and on with a frame between the steps, and both positions are
		// reset only after both are active again.
		scrollPanel1.gameObject.SetActive(false);
		yield return null;
		scrollPanel1.gameObject.SetActive(true);
		yield return null;

		scrollPanel2.gameObject.SetActive(false);
		yield return null;
		scrollPanel2.gameObject.SetActive(true);
		yield return null;

		scrollPanel1.ResetPosition();
		scrollPanel2.ResetPosition();
        hostSceneControllerGameObject.BroadcastMessage("setLoading", false, SendMessageOptions.DontRequireReceiver);



		bool canProceed = false;

		// The loop also ends on a button press without both boxes checked; in that case no
		// agreement is recorded.
		while(!btnPressed ) {
			if(chkAgreed1.isChecked && 
			   chkAgreed2.isChecked ) {
				canProceed = true;
				EULAstatManager.setEulaAgreed( true );

				btnPressed = true;
				dialogResult = UIMCS_MESSAGEBOX_RESULT.positive;
			}
			yield return null;
		}

	}
}
