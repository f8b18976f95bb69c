/*
 * Message box that shows a notice's title, body and up to two buttons, and reports a link result
 * when the notice carries one. setText fills the labels, falls back to default titles and hides
 * and centres buttons. setContent must be given the notice before the positive button is pressed.
 */
using UnityEngine;
using System.Collections;

public class UIMCSTextNoticeMessageBox : UIMCSMessageBox {

	public string positiveLink;
	private Hashtable notice;
	
	public void setText(string title, string body, string positiveBtnTitle, string negativeBtnTitle) {
		// A null or empty title is replaced by the text for the "P__RA_NO__TITLE" key.
		if(title != null && !title.Equals(string.Empty))
			lblTitle.text = title;
		else {
			lblTitle.text = TextManager.GetText("P__RA_NO__TITLE");
		}
		lblBody.text = body;

		// With no button titles at all, the positive button still appears with the DIALOG_OK text,
		// so the box can always be dismissed.
		if (string.IsNullOrEmpty(positiveBtnTitle) && string.IsNullOrEmpty(negativeBtnTitle))
			positiveBtnTitle = TextManager.GetText("DIALOG_OK");

		if (btnPositive) {
			btnPositive.setTitle(positiveBtnTitle);
			// A button with an empty title is hidden, and the other one is moved to x = 0 so it
			// sits centred.
			if (string.IsNullOrEmpty(positiveBtnTitle)){
				btnPositive.gameObject.SetActive(false);
				btnNegative.gameObject.transform.localPosition = new Vector3(0, 
				                                                             btnNegative.gameObject.transform.localPosition.y,
				                                                             btnNegative.gameObject.transform.localPosition.z);
			}
		}
		if (btnNegative){
			btnNegative.setTitle(negativeBtnTitle);
			if (string.IsNullOrEmpty(negativeBtnTitle)){
				btnNegative.gameObject.SetActive(false);
				btnPositive.gameObject.transform.localPosition = new Vector3(0, 
				                                                             btnPositive.gameObject.transform.localPosition.y,
				                                                             btnPositive.gameObject.transform.localPosition.z);
			}
		}
	}

	public void setContent(Hashtable notice){
		this.notice = notice;
	}

	void onClickBtnPositive ()
	{
		btnPressed = true;
		// A notice whose "link" entry is a Hashtable returns its "url" through positiveLink with a
		// link result; anything else gives a plain positive result.
		if((notice["link"] as Hashtable) == null)
			dialogResult = UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive;
		else{
			positiveLink = ((Hashtable)notice["link"])["url"] as string;
			dialogResult = UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.link;
		}
	}

	public override void close ()
	{
		// Children get destroyImg before the base close runs.
		gameObject.BroadcastMessage("destroyImg", SendMessageOptions.DontRequireReceiver);
		base.close ();
	}
}
