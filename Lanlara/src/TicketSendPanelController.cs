/*
 * Lists app friends for sending tickets. Start waits 0.5 s, hides the scroll panel and asks
 * KakaoManager for app friends. When the retrieval event fires, the grid is filled and shown, and
 * the no-record panel appears if the list is empty.
 */
using UnityEngine;
using System.Collections;

using DorroRix;
using System.Collections.Generic;



public class TicketSendPanelController : UIMCSMessageBox
{
	// Ui.
	public UIGrid grid;
	public UIMCSScrollPanelTicketSend scrollPanel;
	
	public UIPanel pnlNoRecord;
	
	public static TicketSendPanelController instance;
	
	void Awake()
	{
		instance = this;
		base.Awake();
	}
	
	/// <summary>
	/// The handler is subscribed only while enabled, matching the removal in OnDisable, so a
	/// disabled panel ignores retrieval events.
	/// </summary>
	void OnEnable()
	{
		KakaoManager.OnRetrieveAppFriendsInfo += HandleOnRetrieveAppFriendsInfo;
	}
	
	void OnDisable()
	{
		base.OnDisable();
		KakaoManager.OnRetrieveAppFriendsInfo -= HandleOnRetrieveAppFriendsInfo;
	}
	
	void HandleOnRetrieveAppFriendsInfo ()
	{
		StartCoroutine(coOnLoadAppFriends());		
	}
	
	IEnumerator coOnLoadAppFriends()
	{
		yield return StartCoroutine(scrollPanel.coFillGrids());
		scrollPanel.GetComponent<UIPanel>().alpha = 1;
		
		// The no-record panel is switched on only here, after the grid has been filled from the
		// retrieved list.
		if(KakaoManager.instance.app_friends_users.Count == 0) {
			toggleNoRecordInfo(true);
		}
	}
	
	// Use this for initialization
	void Start()
	{
		base.Start();
		
		toggleNoRecordInfo(false);
				
		StartCoroutine(retrieveRanking(0.5f));
		
	}
	
	protected override void onDidPopup()
	{
		print ("onDidPopup");
	}
	
	IEnumerator retrieveRanking(float delay)
	{
		yield return new WaitForSeconds(delay);
		toggleNoRecordInfo(false);
		// The panel stays at alpha 0 until the retrieval event fills the grid.
		scrollPanel.GetComponent<UIPanel>().alpha = 0;
		KakaoManager.instance.retrieveAppFriends();
	}
	
	void showNoRankingCell()
	{
		
	}
	
	public void cancelDialog()
	{
		print ("cancelDialog");
		scrollPanel.cancel();
		base.cancelDialog();
	}
		
	void toggleNoRecordInfo(bool show)
	{
		pnlNoRecord.gameObject.SetActive(show);
	}

	void onMenuStripInvite()
	{
		if(KakaoLBManager.instance != null) {
			KakaoLBManager.instance.onMenuStripInvite();
		}
	}

}
