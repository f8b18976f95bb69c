/*
 * Notice list popup. Start waits 0.5 seconds, then loads notices from the server into
 * GameProgressManager.remoteNotice. It fills the scroll panel from the "notice" list, or shows the
 * empty-state panel when that list is missing or empty. The scroll panel is hidden with alpha 0
 * while loading and shown again afterwards. onClickAcceptAll requests the battle-log clear URL,
 * syncs the reply into GameProgressManager, shows a toast and closes. The static instance is set
 * in Awake.
 */
using UnityEngine;
using System.Collections;


public class NoticeListPopupPanelController : UIMCSMessageBox {
	public UIMCSScrollPanelNoticeList scrollPanel;
	public UIPanel pnlNoRankingInfo;

	public ArrayList battleLogs;

	public static NoticeListPopupPanelController instance;
	UI_RankingCategoryTab.RANKING_CATEGORY ranking_category;

	void Awake() {
		instance = this;
		base.Awake();
	}

	void Start () {
		base.Start();

		toggleNoRankingInfo(false);
		
		StartCoroutine(retrieveData(0.5f));
	}

	protected override void onDidPopup () {
		print("onDidPopup");
	}

	IEnumerator onClickAcceptAll() {
		LanteZoTools.setLoading(true);
		MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_vs_battle_log_clear());
		yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));

		// A failed request skips the sync but still clears loading, shows the done toast and
		// closes the dialog.
		if(www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
			var r = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
			GameProgressManager.GetInstance().syncResult(r);
		}

		LanteZoTools.setLoading(false);

		// PopupToast
		KakaoLBManager.instance.toast(TextManager.GetText("VS_BATTLE_LOG_REWARD_ACCEPT_ALL_DONE_TITLE"), TextManager.GetText("VS_BATTLE_LOG_REWARD_ACCEPT_ALL_DONE_BODY"));

		cancelDialog();
	}

	IEnumerator loadNotice() {
		MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_check_notice());
		yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
		if(www.wwwStatus == MCSWWW.WWW_STATUS.ok) {
			// Only a successful response replaces remoteNotice. On failure the earlier value stays
			// and retrieveData reads it.
			GameProgressManager.GetInstance().remoteNotice = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
		}
	}

	IEnumerator retrieveData (float delay) {
		yield return new WaitForSeconds(delay);

		LanteZoTools.setLoading(true);
		toggleNoRankingInfo(false);
		scrollPanel.GetComponent<UIPanel>().alpha = 0;

		yield return StartCoroutine(loadNotice());

		// remoteNotice or its notice list may be missing, for example when loadNotice failed
		// and no earlier value exists; the list is then treated as empty.
		var remoteNotice = GameProgressManager.GetInstance().remoteNotice;
		ArrayList notices = remoteNotice != null ? remoteNotice["notice"] as ArrayList : null;
		if(notices != null) {
			yield return StartCoroutine(scrollPanel.coFillGrids(notices));
		}
		toggleNoRankingInfo(notices == null || notices.Count == 0);
		scrollPanel.GetComponent<UIPanel>().alpha = 1;

		LanteZoTools.setLoading(false);
	}

	void showNoRankingCell() {

	}

	/// <summary>
	/// Clears the loading indicator and cancels scrollPanel before the base cancel runs.
	/// </summary>
	public void cancelDialog() {
		print("cancelDialog");
		LanteZoTools.setLoading(false);
		scrollPanel.cancel();
		base.cancelDialog();
	}

	void toggleNoRankingInfo(bool show) {
		this.pnlNoRankingInfo.gameObject.SetActive(show);
	}
}
