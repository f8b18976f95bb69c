/*
 * A single-checkbox EULA dialog. show fades the dialog in, runs the empty content load once, turns
 * off EulaSceneController's loading indicator, then polls every frame. It ends as soon as
 * chkAgreed1 is checked or a button is pressed, and sets a positive result only in the checked
 * case. It does not record agreement itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EULAPanelControllerIXVOVAN2Cyronex : UIMCSMessageBox {
	
	public bool contentsLoaded;

	public UICheckbox chkAgreed1;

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

	IEnumerator coLoadContents() {
		yield return null;
	}

	public IEnumerator show() {
		btnPressed = false;

		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.3f, "onupdate", "OnFadeInUpdate"));
		iTween.ScaleFrom(pnlMessageBox.gameObject, iTween.Hash("scale", Vector3.one*0.6f, "time", 0.3f, "easetype", "spring"));


		if(!contentsLoaded) {
			yield return StartCoroutine(coLoadContents());
			contentsLoaded = true;
		}

		EulaSceneController.instance.setLoading(false);
		bool canProceed = false;
		// Checking the box is enough to finish the dialog; a button press without the box ends the
		// loop without setting dialogResult here.
		while(!btnPressed) {
			if(chkAgreed1.isChecked) {
				canProceed = true;
				btnPressed = true;
				dialogResult = UIMCS_MESSAGEBOX_RESULT.positive;
			}
			yield return null;
		}
	}
}
