/*
 * Message box that shows an invitation event notice in an inline web view. setContent must store
 * the notice first, because setText, onClickBtnPositive, show and coLoadContents all read it.
 * setText picks button titles from the notice's link entry. show pops the panel in, opens the web
 * view inside bounds taken from a BRANELORWebViewBounds component, waits for a button press and
 * then closes the web view. The positive button reports a link result when the notice has a link
 * and a plain positive result otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DorroRix;

public class InvitationEventPanelController : UIMCSMessageBox
{
	#region Public members
	public UIGrid grid;
	public UIDraggablePanel scrollPanel;
	
	public bool contentsLoaded;

	public string positiveLink;

	public UILabel lblText;
	#endregion

	private Hashtable notice;
	
	public void OnEnable()
	{
		
	}
	
	public void OnDisable()
	{
		base.OnDisable ();
	}
	
	void Start () 
	{
		base.Start ();

		contentsLoaded = false;
	}

	/// <summary>
	/// Both branches overwrite the button title arguments, so the caller's titles are not shown.
	/// Without a link, the only button is OK, centred at x = 0 with the negative button hidden.
	/// With a link, the url is kept in positiveLink and the link's btn_title labels the positive
	/// button.
	/// </summary>
	public void setText(string title, string body, string positiveBtnTitle, string negativeBtnTitle)
	{

		lblTitle.text = title;
		lblBody.text = body;
		
		Hashtable link = notice ["link"] as Hashtable;

		// has no link case :
		if (link == null) {
			positiveBtnTitle = TextManager.GetText("DIALOG_OK");
			negativeBtnTitle = string.Empty;

			if (btnPositive) btnPositive.setTitle (positiveBtnTitle);
			if (btnNegative) btnNegative.setTitle (negativeBtnTitle);

			if (negativeBtnTitle.Equals(string.Empty) || negativeBtnTitle == null)
			{
				btnNegative.gameObject.SetActive(false);				
				btnPositive.gameObject.transform.localPosition = new Vector3( 0, btnPositive.gameObject.transform.localPosition.y, btnPositive.gameObject.transform.localPosition.z);
				
			}
			
			// An empty positive title hides that button and moves the body 20 units down.
			if (positiveBtnTitle.Equals(string.Empty) || positiveBtnTitle == null)
			{
				btnPositive.gameObject.SetActive(false);
				lblBody.transform.localPosition += Vector3.down * 20f;
			}
			
		} else {
			positiveLink = link ["url"].ToString();

			negativeBtnTitle = TextManager.GetText("INVITATION_EVENT_POPUP_CLOSE_BTN_TITLE");
			positiveBtnTitle = link ["btn_title"].ToString();
			
			if (btnPositive) btnPositive.setTitle (positiveBtnTitle);
			if (btnNegative) btnNegative.setTitle (negativeBtnTitle);
			
			if (negativeBtnTitle.Equals(string.Empty) || negativeBtnTitle == null)
			{
				btnNegative.gameObject.SetActive(false);				
				btnPositive.gameObject.transform.localPosition = new Vector3( 0, btnPositive.gameObject.transform.localPosition.y, btnPositive.gameObject.transform.localPosition.z);
				
			}
			
			if (positiveBtnTitle.Equals(string.Empty) || positiveBtnTitle == null)
			{
				btnPositive.gameObject.SetActive(false);
				lblBody.transform.localPosition += Vector3.down * 20f;
			}
		}
	}

	void onClickBtnPositive()
	{
		// Setting btnPressed ends the wait loop in show.
		btnPressed = true;

		
		Hashtable link = notice ["link"] as Hashtable;
		
		// has no link case :
		if (link == null) {
			dialogResult = UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive;
		} else {
			dialogResult = UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.link;
		}
		
	}
	
	IEnumerator coLoadContents()
	{
			// Sends loadImg with the notice id to the scroll panel and its children.
			// DontRequireReceiver avoids an error when no component handles it.
			scrollPanel.gameObject.BroadcastMessage("loadImg",notice ["id"].ToString(), SendMessageOptions.DontRequireReceiver );
			
			yield return null;
	}
	
	public void setContent(Hashtable notice)
	{
		this.notice = notice;
	}
	
	public IEnumerator show()
	{
		// The loading indicator stays on for a single frame before the panel animates in.
		LanteZoTools.setLoading(true);

		
		yield return null;

		btnPressed = false;

		
		LanteZoTools.setLoading(false);
		
		yield return null;
		
		AudioController.Play("loading_panel");
		
		// The panel scales up from 0.6 over 0.3s while OnFadeInUpdate is called by name with
		// values from 0 to 1.
		iTween.ScaleFrom (pnlMessageBox.gameObject, iTween.Hash ("scale", Vector3.one*0.6f, "time", 0.3f, "easetype", "spring"));
		
		iTween.ValueTo (gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.3f, "onupdate", "OnFadeInUpdate"));
		
		print ("screen :" + Screen.width + "," + Screen.height + " : "+ Screen.dpi);

		Vector2 lt = GetComponent<BRANELORWebViewBounds>().getLTPosition();
		Vector2 rb = GetComponent<BRANELORWebViewBounds>().getRBPosition();
		Vector2 bnd = new Vector2(GetComponent<BRANELORWebViewBounds>().getMostLeftPosition().x, GetComponent<BRANELORWebViewBounds>().getMostRightPosition().x);

		// The web view rectangle is built from the two corners: lt (40,100) and rb (680,900) give
		// x 40, y 100, width 640 and height 800. bnd carries the leftmost and rightmost x
		// positions.
		BRANELORSysUtil.showInlineWebView(notice["contents"] as string, (int)lt.x, (int)lt.y, (int)(rb.x - lt.x), (int)(rb.y - lt.y), bnd);

		
		// The web view stays open until a button sets btnPressed.
		while (!btnPressed) {
			yield return null;
		}

		BRANELORSysUtil.closeInlineWebView();
	}
	
	
	
}
