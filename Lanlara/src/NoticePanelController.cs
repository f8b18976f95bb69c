/*
 * Shows one notice. setContent or setWebViewPageURL supplies the notice hashtable, and it must be
 * set before setText or show because both index into it. setText fills the labels and sets up the
 * positive button from an optional "link" entry. show opens an inline web view over the rectangle
 * given by BRANELORWebViewBounds, waits for a button press, then closes the view.
 * onClickBtnPositive reports link instead of positive when the notice has a link.
 */
using UnityEngine;
using System.Collections;
using System;


public class NoticePanelController : UIMCSMessageBox {
	public UIGrid grid;

	public UIDraggablePanel scrollPanel;

	public bool contentsLoaded;

	public string positiveLink = null;

	private Hashtable notice;

	public void OnEnable() {
	}

	public void OnDisable() {
		base.OnDisable();
	}

	void Start() {
		base.Start();

		contentsLoaded = false;
	}

	public void setText(string title, string body, string positiveBtnTitle, string negativeBtnTitle) {

		// The title is replaced only when it is non-empty; otherwise the prefab's text stays.
		if(lblTitle && title != null && title.Equals(string.Empty) == false) {
			lblTitle.text = title;
		}
		if(lblBody) {
			lblBody.text = body;
		}

		// With no link, a null or empty positive title hides the button and moves the body label
		// 20 units down.
		Hashtable link = notice["link"] as Hashtable;
		if(link == null) {
			if(btnPositive) {
				btnPositive.setTitle(positiveBtnTitle);
			}

			if(btnPositive != null) {
				if(positiveBtnTitle == null || positiveBtnTitle.Equals(string.Empty)) {
					btnPositive.gameObject.SetActive(false);
					lblBody.transform.localPosition += Vector3.down * 20;
				}
			}
		} else {
			// With a link, its url and btn_title override the positiveBtnTitle argument. The link
			// must contain both keys, or ToString on the missing value throws.
			positiveLink = link["url"].ToString();
			positiveBtnTitle = link["btn_title"].ToString();

			if(btnPositive) {
				btnPositive.setTitle(positiveBtnTitle);
			}

			
			if(positiveBtnTitle.Equals(string.Empty) || positiveBtnTitle == null) {
				btnPositive.gameObject.SetActive(false);
				lblBody.transform.localPosition += Vector3.down * 20;
			}
		}
	}

	void onClickBtnPositive() {
		btnPressed = true;
		Hashtable link = notice["link"] as Hashtable;
		if(link == null) {
			dialogResult = UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive;
		} else {
			// Records link when the notice carries one; setText has already stored its url in
			// positiveLink.
			dialogResult = UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.link;
		}
	}

	IEnumerator coLoadContents() {

		// Sends loadImg with the notice id to every child of the scroll panel that handles it.
		this.scrollPanel.gameObject.BroadcastMessage("loadImg", this.notice["id"].ToString(), SendMessageOptions.DontRequireReceiver);
		
		yield return null;
	}

	public void setContent(Hashtable notice) {
		this.notice = notice;
	}

	public void setWebViewPageURL(string url) {
		// The new notice has no "link" entry, so setText and onClickBtnPositive take their no-link
		// paths.
		notice = new Hashtable();
		notice.Add("contents", url);
	}

	public IEnumerator show() {
		alertSnd();

		// The loading indicator is turned on in whichever scene controller exists, held for two
		// frames, then turned off.
		if(EulaSceneController.instance != null) {
			EulaSceneController.instance.setLoading(true);
		}

		if(BRANELORHomeController.instance != null) {
			LanteZoTools.setLoading(true);
		}


		yield return null;

		btnPressed = false;

		yield return null;

		if(EulaSceneController.instance != null) {
			EulaSceneController.instance.setLoading(false);
		}

		if(BRANELORHomeController.instance != null) {
			LanteZoTools.setLoading(false);
		}
		yield return null;

		yield return null;
		// The web view starts at lt and its size is rb minus lt, truncated to int. For example, lt
		// (10,20) and rb (310,420) give a 300x400 view at (10,20). bnd holds the leftmost and
		// rightmost x positions.
		Vector2 lt = base.GetComponent<BRANELORWebViewBounds> ().getLTPosition ();
		Vector2 rb = base.GetComponent<BRANELORWebViewBounds> ().getRBPosition ();
		print ("lt:"+lt);
		print ("rb:"+rb);
		print ("open"+notice ["contents"]);

		Vector2 bnd = new Vector2 (base.GetComponent<BRANELORWebViewBounds> ().getMostLeftPosition ().x,
			                    base.GetComponent<BRANELORWebViewBounds> ().getMostRightPosition ().x);

		BRANELORSysUtil.showInlineWebView(notice["contents"] as string, 
			(int)lt.x, (int)lt.y,
			(int)(rb.x-lt.x), (int)(rb.y-lt.y), bnd);

		while(!btnPressed) yield return null;

		// Closes the inline web view once a button press ends the wait.
		BRANELORSysUtil.closeInlineWebView();
	}


}
