/*
 * A popup that lists cross-shock games. Half a second after Start it fetches the list through
 * CrossShockManager, fills the scroll panel from gameList while the panel is hidden at alpha 0,
 * then reveals it and shows the empty-state panel when the list has no entries. The static
 * instance points at the most recently awakened panel. cancelDialog cancels the scroll panel
 * before the base dialog closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CrossshockPanelController : UIMCSMessageBox {
	public UIMCSScrollPanelCrossshock scrollPanel;
    public UIPanel pnlNoRankingInfo;

    public ArrayList battleLogs;
	public static CrossshockPanelController instance;
    private UI_RankingCategoryTab.RANKING_CATEGORY ranking_category;
	protected override void Awake () {
		// Each new panel's Awake overwrites instance.
		instance = this;
		base.Awake ();
	}
	
	// Use this for initialization
	void Start () {
		base.Start ();
        toggleNoRankingInfo( false );
        StartCoroutine( this.retrieveData(0.5f) );
	}

    protected override void onDidPopup()
    {
        print("onDidPopup");
    }

    private IEnumerator onClickAcceptAll() {
        LanteZoTools.setLoading(true);
        LanteZoTools.setLoading(false);

        // Shows the accept-all toast and then closes the popup through cancelDialog.
        KakaoLBManager.instance.toast( TextManager.GetText("VS_BATTLE_LOG_REWARD_ACCEPT_ALL_DONE_TITLE"), TextManager.GetText("VS_BATTLE_LOG_REWARD_ACCEPT_ALL_DONE_BODY"));

        cancelDialog();
        yield return null;
    }

    private IEnumerator loadList() {
        yield return StartCoroutine( CrossShockManager.instance.doGetList());
    }


    private IEnumerator retrieveData(float delay) {
        yield return new WaitForSeconds(delay );

		toggleNoRankingInfo( false );
        // Alpha 0 keeps the cells from showing while they are being laid out.
        scrollPanel.GetComponent<UIPanel>().alpha = 0;

		// 데이터 로드
        yield return StartCoroutine(loadList());
		// 셀 배치
        yield return StartCoroutine( scrollPanel.coFillGrids(CrossShockManager.instance.gameList) );

        // The empty-state panel shows only when gameList has zero entries.
        toggleNoRankingInfo( CrossShockManager.instance.gameList.Count==0 );

        scrollPanel.GetComponent<UIPanel>().alpha = 1;
    }


	private void showNoRankingCell() {
		
	}

    public void cancelDialog() {
        print("cancelDialog");
        // The scroll panel is cancelled before the base dialog closes.
        scrollPanel.cancel();
        base.cancelDialog();
    }

    private void toggleNoRankingInfo( bool show ) {
        pnlNoRankingInfo.gameObject.SetActive(show);
    }


}
