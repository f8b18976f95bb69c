using UnityEngine;
using System.Collections;

/// <summary>
/// One mail of the inbox: its message, a GM mark for mail sent by the game, and a button that
/// receives this mail alone. A received mail leaves the list, unless it is flagged show_always,
/// which stays and is marked accepted, as "accept all" does.
/// </summary>
public class Cell_Inbox : UIMCSCell {

	public UILabel lblMessage;
	public GameObject pnlGMOnly;
	public UIButton btnAccept;

	Hashtable mail;

	/// <summary>
	/// refreshCache is not used: a mail has no picture to fetch.
	/// </summary>
	public void load(Hashtable mail, bool refreshCache) {
		this.mail = mail;

		lblMessage.text = mail["msg"] as string;
		pnlGMOnly.SetActive(GameUtil.isMailFromGM(mail));
		btnAccept.isEnabled = !"1".Equals(mail["accepted"]);
	}

	/// <summary>
	/// Button message of btnAccept.
	/// </summary>
	IEnumerator onClickAccept() {
		MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_accept_mail(mail["id"].ToString()));

		LanteZoTools.setLoading(true);
		yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
		LanteZoTools.setLoading(false);

		if (www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
			GameProgressManager.GetInstance().syncResult((Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text));

			if ("1".Equals(mail["show_always"])) {
				mail["accepted"] = "1";
				btnAccept.isEnabled = false;
			} else {
				RemoteLevelLoadManager.instance.Mailbox.Remove(mail);

				UIGrid grid = NGUITools.FindInParents<UIGrid>(gameObject);
				transform.parent = null;
				GameUtil.safeRemove(transform);
				grid.Reposition();
			}
		}
	}
}
