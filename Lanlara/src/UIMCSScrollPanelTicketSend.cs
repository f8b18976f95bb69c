using UnityEngine;
using System.Collections;

/// <summary>
/// The friends a ticket can be sent to: one Cell_TicketSend per Kakao app friend, in the order of
/// app_friends_uids.
/// </summary>
public class UIMCSScrollPanelTicketSend : UIMCSScrollPanel {

	public IEnumerator coFillGrids() {
		clearGrid();

		for (int i = 0; i < KakaoManager.instance.app_friends_uids.Count; i++) {
			addCell().GetComponent<Cell_TicketSend>().load(i);
		}

		yield return StartCoroutine(show());
	}
}
