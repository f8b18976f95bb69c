using UnityEngine;
using System.Collections;

/// <summary>
/// The inbox list. Its cells are made by the MessagePanelController that holds it (from its object
/// pool, into the same grid), one per mail of the remote mailbox, newest first.
/// </summary>
public class UIMCSScrollPanelInbox : UIMCSScrollPanel {

	public IEnumerator coFillGrids() {
		clearGrid();

		MessagePanelController box = NGUITools.FindInParents<MessagePanelController>(gameObject);
		foreach (Hashtable mail in RemoteLevelLoadManager.instance.Mailbox) {
			box.addCell(mail, false);
		}

		yield return StartCoroutine(show());
	}
}
