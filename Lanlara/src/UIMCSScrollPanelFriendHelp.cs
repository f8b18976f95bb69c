using UnityEngine;
using System.Collections;

/// <summary>
/// The Facebook app friends whose commander can come to help, one Cell_FriendHelp each. A friend
/// found in the help log of FriendHelpPanelController is marked as having helped already.
/// </summary>
public class UIMCSScrollPanelFriendHelp : UIMCSScrollPanel {

	public IEnumerator coFillGrids() {
		clearGrid();

		Hashtable helpLogs = FriendHelpPanelController.instance != null ? FriendHelpPanelController.instance.helpLogs : null;

		foreach (string uid in BRANELORFacebookManager.instance.app_friends_uids) {
			bool helped = helpLogs != null && helpLogs.ContainsKey(uid);
			addCell().GetComponent<Cell_FriendHelp>().load(BRANELORFacebookManager.instance.app_friends_users[uid], helped);
		}

		yield return StartCoroutine(show());
	}
}
