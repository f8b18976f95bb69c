using UnityEngine;
using System.Collections;

/// <summary>
/// The list of remote notices. A row shows the notice's title; clicking it opens the notice.
/// </summary>
public class UIMCSScrollPanelNoticeList : UIMCSScrollPanel {

	public IEnumerator coFillGrids(ArrayList notices) {
		clearGrid();

		foreach (Hashtable notice in notices) {
			GameObject cell = addCell();
			cell.GetComponentInChildren<UILabel>().text = notice["title"] as string;
			cell.GetComponent<UIButton>().onClick.Add(new EventDelegate(() => openNotice(notice)));
		}

		yield return StartCoroutine(show());
	}

	/// <summary>
	/// Runs on KakaoLBManager, so the notice stays open when this list closes.
	/// </summary>
	void openNotice(Hashtable notice) {
		KakaoLBManager.instance.StartCoroutine(KakaoLBManager.instance.openNoticeWindow(notice, true));
	}
}
