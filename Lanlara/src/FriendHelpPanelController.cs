/*
 * Shows a dialog listing friend help entries. Start hides the no-record panel, and after 0.5 s
 * coLoadContents makes the scroll panel transparent. It then fetches the help log into helpLogs,
 * keyed by help_id, and asks BRANELORFacebookManager for app friends. When the friends arrive,
 * coOnLoadAppFriends fills the grid and restores full alpha, showing the no-record panel if the
 * friend list is empty. Selecting a commander in a cell cancels the dialog, and the scroll panel
 * is cancelled along with it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendHelpPanelController : UIMCSMessageBox {

	public UIGrid grid;
	public UIMCSScrollPanelFriendHelp scrollPanel;
	public UIPanel pnlNoRecord;
	
	public static FriendHelpPanelController instance;
	
	public Hashtable helpLogs;
	
	void Awake()
	{
		instance = this;
		base.Awake();
	}
	
	void OnEnable()
	{
		BRANELORFacebookManager.OnRetrieveAppFriendsInfo += this.HandleOnRetrieveAppFriendsInfo;
		Cell_FriendHelp.OnHelpCommanderSelected += this.HandleOnHelpCommanderSelected;
		
	}

	void OnDisable()
	{
		base.OnDisable();
		
		BRANELORFacebookManager.OnRetrieveAppFriendsInfo -= this.HandleOnRetrieveAppFriendsInfo;
		Cell_FriendHelp.OnHelpCommanderSelected -= this.HandleOnHelpCommanderSelected;
	}

	void HandleOnHelpCommanderSelected ()
	{
		cancelDialog();
	}

	void HandleOnRetrieveAppFriendsInfo ()
	{
		StartCoroutine(coOnLoadAppFriends());
	}
	
	IEnumerator coOnLoadAppFriends()
	{
		if(BRANELORFacebookManager.instance.app_friends_users.Count == 0)
		{
			// The no-record panel is shown for an empty friend list, but the grid is still filled
			// afterwards.
			toggleNoRecordInfo(true);
		}
		yield return StartCoroutine(scrollPanel.coFillGrids());
		// The list becomes visible only after filling, having been set to alpha 0 in
		// coLoadContents.
		scrollPanel.GetComponent<UIPanel>().alpha = 1f;
	}
	
	new void  Start()
	{
		base.Start();
		toggleNoRecordInfo(false);
		StartCoroutine(coLoadContents(0.5f));
	}
		

	protected override void onDidPopup () {
		print("onDidPopup");
	}

	IEnumerator coLoadContents(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		toggleNoRecordInfo(false);
		
		scrollPanel.GetComponent<UIPanel>().alpha = 0;
		
		// helpLogs is filled before retrieveAppFriends is called.
		yield return StartCoroutine(retreiveHelpLog());
		BRANELORFacebookManager.instance.retrieveAppFriends();
	}
	
	IEnumerator retreiveHelpLog()
	{
		MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_help_log());
		yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
		
		if(www.wwwStatus == MCSWWW.WWW_STATUS.ok)
		{
			// Runs only on an ok status; on any other status helpLogs keeps its previous contents.
			Hashtable r = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
			ArrayList logs = r["help_log_info"] as ArrayList;
			
			if(helpLogs == null)
			{
				helpLogs = new Hashtable();
			}
			// Clearing makes a re-fetch replace old entries. Hashtable.Add throws if two logs
			// share a help_id.
			helpLogs.Clear();
			foreach(Hashtable log in logs)
			{
				helpLogs.Add(log["help_id"] as string, log);
			}
		}
	}

	void showNoRankingCell()
	{
	}
	
	public new void cancelDialog()
	{
		print("cancelDialog");	
		scrollPanel.cancel();
		base.cancelDialog();
	}
	private void toggleNoRecordInfo(bool show)
	{
		pnlNoRecord.gameObject.SetActive(show);
	}
	
	void onMenuStripInvite()
	{
		if(KakaoLBManager.instance != null)
		{
			KakaoLBManager.instance.onMenuStripInvite();
		}
	}
	
}
