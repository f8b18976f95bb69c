/*
 * An EULA dialog that shows eula_html in an inline web view placed from BRANELORWebViewBounds. It
 * stays open until a button press arrives while chkAgreed is checked. Each press without the box
 * checked hides the web view, shows a message box, and restores the web view at the same
 * rectangle. Once the loop ends, a positive dialogResult records agreement, and the web view is
 * closed in either case.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EULAPanelController : UIMCSMessageBox {
	
	public UIGrid grid;
	public UIDraggablePanel scrollPanel;

	public bool contentsLoaded;

	public UICheckbox chkAgreed;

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
		scrollPanel.gameObject.BroadcastMessage("beginLoadImg", SendMessageOptions.DontRequireReceiver);
		yield return null;
	}

	public IEnumerator show() {
		btnPressed = false;

		// The dialog fades in and its box springs up from 0.6 scale over 0.3 s.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.3f, "onupdate", "OnFadeInUpdate"));
		iTween.ScaleFrom(pnlMessageBox.gameObject, iTween.Hash("scale", Vector3.one*0.6f, "time", 0.3f, "easetype", "spring"));

		print("screen :" + Screen.width + "," + Screen.height + " : "  + Screen.dpi );

		Vector2 lt = GetComponent<BRANELORWebViewBounds>().getLTPosition();
		Vector2 rb = GetComponent<BRANELORWebViewBounds>().getRBPosition();
		Vector2 bnd = new Vector2( GetComponent<BRANELORWebViewBounds>().getMostLeftPosition().x, GetComponent<BRANELORWebViewBounds>().getMostRightPosition().x ); 

		// The rectangle comes from the two corners: lt (100,50) and rb (500,650) give x 100, y 50,
		// width 400 and height 600. bnd carries the leftmost and rightmost x.
		BRANELORSysUtil.showInlineWebView( GameProgressManager.GetInstance().eula_html,(int)lt.x, (int)lt.y, (int)(rb.x - lt.x), (int)(rb.y - lt.y), bnd);

		bool canProceed = false;
		while(!canProceed) {
			// Waits frame by frame until btnPressed becomes true.
			while(!btnPressed) {
				yield return null;
			}

			if(chkAgreed.isChecked) {
				canProceed = true;
			} else {

				// The web view is hidden while the message box shows, and btnPressed is reset so
				// that only the next press counts.
				BRANELORSysUtil.hideInlineWebView();
				btnPressed =false;
				UIMCSMessageBox box = GameUtil.createMessageBox(TextManager.GetText("EULA_AGREE_TITLE"), TextManager.GetText("EULA_AGREE_BODY"),"OK", string.Empty, 0f);
				yield return StartCoroutine(box.show());
				box.close();
				BRANELORSysUtil.restoreInlineWebView((int)lt.x, (int)lt.y, (int)(rb.x - lt.x), (int)(rb.y - lt.y));
			}
			yield return null;
		}

		// Agreement is recorded only for a positive result.
		if(dialogResult == UIMCS_MESSAGEBOX_RESULT.positive) {
			EULAstatManager.setEulaAgreed( true );
		}
		BRANELORSysUtil.closeInlineWebView();
	}


}
