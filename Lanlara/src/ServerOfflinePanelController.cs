/*
 * Shows a server offline notice. A title and body label are shown above a single OK button, and a
 * page is loaded in an inline web view. setContent stores the page before show opens it, and the
 * positive button handler ends the wait that keeps the web view open.
 */
using UnityEngine;
using System.Collections;

using DorroRix;
using System.Collections.Generic;


public class ServerOfflinePanelController : UIMCSMessageBox
{
	// Ui.
	public UIGrid grid;
	public UIDraggablePanel scrollPanel;
	/// <summary>
	/// Set to false in Start.
	/// </summary>
	public bool contentsLoaded;
	public string positiveLink;
	public UILabel lblText;

	string notice;
	
	public void OnEnable()
	{
	}

	public void OnDisable()
	{
		base.OnDisable();
	}

	
	// Use this for initialization
	void Start()
	{
		base.Start();
		
		contentsLoaded = false;
	}
	
	/// <summary>
	/// Only title and body are taken from the caller. The button titles passed in are replaced
	/// below.
	/// </summary>
	public void setText(string title, string body, string positiveBtnTitle, string negativeBtnTitle) {
		lblTitle.text = title;
		lblBody.text = body;

		Hashtable ht = null;
		if(ht == null) {
			// create server offline notice popup
			positiveBtnTitle = TextManager.GetText("DIALOG_OK");
			negativeBtnTitle = string.Empty;

			if(btnPositive) btnPositive.setTitle(positiveBtnTitle);
			if(btnNegative) btnNegative.setTitle(negativeBtnTitle);

			// When the negative title is empty, its button is hidden and the positive button moves
			// to x = 0. This centers it while keeping its y and z.
			if(negativeBtnTitle.Equals(string.Empty) || negativeBtnTitle == null) {
				btnNegative.gameObject.SetActive(false);
				btnPositive.gameObject.transform.localPosition = new Vector3(0f, btnPositive.gameObject.transform.localPosition.y, btnPositive.gameObject.transform.localPosition.z);
			}
			// With no positive title, the button is hidden and the body label drops 20 units to
			// fill the space.
			if(positiveBtnTitle.Equals(string.Empty) || positiveBtnTitle == null) {
				btnPositive.gameObject.SetActive(false);
				lblBody.transform.localPosition += Vector3.down*20f;
			}

		}else {
			positiveLink = ht["url"].ToString();
			positiveBtnTitle = ht["btn_title"].ToString();
			
			if(btnPositive) btnPositive.setTitle(positiveBtnTitle);
			if(btnNegative) btnNegative.setTitle(negativeBtnTitle);
			
			if(negativeBtnTitle.Equals(string.Empty) || negativeBtnTitle == null) {
				btnNegative.gameObject.SetActive(false);
				// position change
				btnPositive.gameObject.transform.localPosition = new Vector3(0f, btnPositive.gameObject.transform.localPosition.y, btnPositive.gameObject.transform.localPosition.z);
			}
			if(positiveBtnTitle.Equals(string.Empty) || positiveBtnTitle == null) {
				btnPositive.gameObject.SetActive(false);
				lblBody.transform.localPosition += Vector3.down*20f;
			}
		}
	}
	
	/// <summary>
	/// Setting btnPressed ends the polling loop in show, which then closes the web view.
	/// </summary>
	void onClickBtnPositive()
	{
		btnPressed = true;

		Hashtable ht = null;
		if(ht == null) {
			dialogResult = UIMCS_MESSAGEBOX_RESULT.positive;
		}else {
			// open url
			dialogResult = UIMCS_MESSAGEBOX_RESULT.link;
		}
	}
	
	/// <summary>
	/// show reads this value, so it must be set before show runs.
	/// </summary>
	public void setContent(string noticepage) {
		notice = noticepage;
	}
	
	// temp: popup.
	public IEnumerator show()
	{
		// Loading is switched on and off over a few frames, and btnPressed is reset before the web
		// view opens.
		if(EulaSceneController.instance) EulaSceneController.instance.setLoading(true);
		if(BRANELORHomeController.instance) LanteZoTools.setLoading(true);
		yield return null;		
		
		btnPressed = false;
		
		yield return null;
		
		if(EulaSceneController.instance)EulaSceneController.instance.setLoading(false);
		if(BRANELORHomeController.instance) LanteZoTools.setLoading(false);
		yield return null;
		yield return null;
		
		// The box scales from 0.6 of its size back to full over 0.3 s with spring easing. A 0 to 1
		// value tween calls OnFadeInUpdate at the same pace.
		iTween.ScaleFrom(pnlMessageBox.gameObject, iTween.Hash("scale", Vector3.one*0.6f, "time",0.3f,"easetype","spring"));
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.3f, "onupdate", "OnFadeInUpdate"));
		
		print ("screen :"+Screen.width + "," + Screen.height + " : " + Screen.dpi);
		Vector2 lt = GetComponent<BRANELORWebViewBounds>().getLTPosition();
		Vector2 rb = GetComponent<BRANELORWebViewBounds>().getRBPosition();
		Vector2 bnd = new Vector2(GetComponent<BRANELORWebViewBounds>().getMostLeftPosition().x, GetComponent<BRANELORWebViewBounds>().getMostRightPosition().x);
		// The width and height passed are the differences between the right-bottom and left-top
		// corners.
		BRANELORSysUtil.showInlineWebView(notice, (int)lt.x, (int)lt.y, (int)(rb.x-lt.x), (int)(rb.y-lt.y),bnd);
		
		
		while(!btnPressed) {
			yield return null;
		}
		BRANELORSysUtil.closeInlineWebView();
		if(dialogResult == UIMCS_MESSAGEBOX_RESULT.positive) {
			
		}
	}
}
