/*
 * Shows the versus battle log. Start waits 0.5 s, then fetches the log, copies its entries into
 * battleLogs and fills the scroll panel from them. Accept-all sends a clear request, merges the
 * response, shows a toast and closes the dialog.
 */
using UnityEngine;
using System.Collections;

using DorroRix;
using System.Collections.Generic;



public class VSBattleLogPopupPanelController : UIMCSMessageBox
{
	// Ui.
	public UIMCSScrollPanelVSBattleLog scrollPanel;

	public UIPanel pnlNoRankingInfo;

	/// <summary>
	/// Rebuilt as a new list on every fetch, so entries from an earlier fetch are not kept.
	/// </summary>
	public ArrayList battleLogs;
	
	public static VSBattleLogPopupPanelController instance;

	UI_RankingCategoryTab.RANKING_CATEGORY ranking_category;

	void Awake()
	{
		instance = this;
		base.Awake();
	}

	void Start()
	{
		base.Start();

		toggleNoRankingInfo(false);
		StartCoroutine(retrieveBattleLog(0.5f));
		
	}
	
	protected override void onDidPopup()
	{
		print ("onDidPopup");
	}
	
	/// <summary>
	/// The toast and close run whether or not the clear request succeeded. Only the sync depends on
	/// success.
	/// </summary>
	IEnumerator onClickAcceptAll()
	{
		LanteZoTools.setLoading(true);
		MCSWWW www = new MCSWWW (BRANELORServerUtil.instance.getURL_vs_battle_log_clear());
		yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
		if(www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
			Hashtable result = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
			GameProgressManager.GetInstance().syncResult(result);
		}
		LanteZoTools.setLoading(false);
		KakaoLBManager.instance.toast (TextManager.GetText("VS_BATTLE_LOG_REWARD_ACCEPT_ALL_DONE_TITLE"), TextManager.GetText("VS_BATTLE_LOG_REWARD_ACCEPT_ALL_DONE_BODY"));
		cancelDialog();
	}

	IEnumerator retrieveBattleLog(float delay)
	{
		yield return new WaitForSeconds(delay);
		// Loading is cleared only on the success path below. cancelDialog also clears it.
		LanteZoTools.setLoading (true);
		toggleNoRankingInfo(false);
		scrollPanel.GetComponent<UIPanel>().alpha = 0;
		
		battleLogs = new ArrayList ();

		MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_vs_battle_log());
		yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
		
		if(www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
			Hashtable result = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
			BRANELORLeaderboard.instance.clear();
			ArrayList logs = (result["vs_battle_log"] as ArrayList);
			
			if(logs.Count == 0) {
				// no rank
				showNoRankingCell ();
			}else {
				for(int i=0;i<logs.Count;i++) {
					battleLogs.Add (logs[i] as Hashtable);
				}
				print ("got logs:"+battleLogs.Count);
			}
			// reload.

			yield return StartCoroutine(scrollPanel.coFillGrids(battleLogs));
			// The no-record panel shows only when the fetched log is empty.
			toggleNoRankingInfo(battleLogs.Count == 0);
			scrollPanel.GetComponent<UIPanel>().alpha = 1;

			LanteZoTools.setLoading (false);
		}
	}
	
	void showNoRankingCell()
	{
		
	}
	
	public void cancelDialog()
	{
		print ("cancelDialog");
		// Clears any loading indicator left on by a fetch that did not succeed.
		LanteZoTools.setLoading (false);
		scrollPanel.cancel();
		base.cancelDialog();
	}
	
	
	public void startNewGameDirectly()
	{
		BRANELORStageSelectPanelController sscp = FindObjectOfType<BRANELORStageSelectPanelController>();
		if(sscp!=null) {
			sscp.onGameStart();
		}
		
		close();
	}
	
	
	void toggleNoRankingInfo(bool show)
	{
		pnlNoRankingInfo.gameObject.SetActive(show);
	}
}
