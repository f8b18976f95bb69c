/*
 * Survival ranking popup. On start it resets the request commander, hides the no-ranking and
 * loading panels, and shows the guest notice only for guest logins. When a non-guest selects a
 * category tab, retrieveRanking fetches that category's ranking JSON. It rebuilds the shared
 * leaderboard, records the tournament end and round, and then fills the scroll panel. A request
 * counter lets only the latest request change the UI. onGameStart switches to survival mode, picks
 * a random stage and opens team select.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Survival leaderboard popup; guests see a notice panel and never request rankings.
/// </summary>
public class BRANELORSurvivalBattlePanelController : UIMCSMessageBox {
  public UIGrid grid;
  public UIMCSScrollPanelRankingSurvival scrollPanel;
  public UIPanel pnlNoRankingInfo;
  public UIPanel pnlRankingNotAvailableForGuest;
  /// <summary>
  /// Assigned in Awake, so it refers to the most recently awakened popup.
  /// </summary>
  public static BRANELORSurvivalBattlePanelController instance;
  UI_RankingCategoryTab.RANKING_CATEGORY ranking_category;
  /// <summary>
  /// Incremented once per request. A coroutine whose captured value no longer matches has been
  /// superseded and stops before touching the UI.
  /// </summary>
  int rankingRequestSeq;
  void Awake() {
    instance = this;
    base.Awake();
  }
  void Start() {
    base.Start();
    OS_RequestCommander.instance.reset();
    toggleNoRankingInfo(false);
    if (!DorroRix.MonoSingletonBase<OS_LoginManager>.instance.IsGuestLogin)
    {
      pnlRankingNotAvailableForGuest.gameObject.SetActive(false);
    }
    else
    {
      pnlRankingNotAvailableForGuest.gameObject.SetActive(true);
    }    
    scrollPanel.loadingPanel.gameObject.SetActive(false);
  }

  protected override void onDidPopup() {
    print("onDidPopup");
  }

  public System.Collections.ArrayList My_Extra { get; set; }

  private IEnumerator retrieveRanking(float delay) {
    // Example: two quick tab clicks start requests 1 and 2. When request 1 resumes, 1 != 2, so it
    // exits and only request 2 fills the list.
    int seq = ++rankingRequestSeq;
    yield return new WaitForSeconds(delay);
    if (seq != rankingRequestSeq) {
      yield break;
    }
    toggleNoRankingInfo(false);
    // The list is hidden while loading and shown again after the grid is filled; on a failed
    // request it stays hidden.
    scrollPanel.GetComponent<UIPanel>().alpha = 0;
    MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_survival_ranking(ranking_category));
    yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
    // Any status other than ok ends the coroutine here, leaving the no-ranking panel off.
    if (www.wwwStatus == MCSWWW.WWW_STATUS.ok && seq == rankingRequestSeq) {
			
      Hashtable result = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
      // The leaderboard is cleared only after an ok, current reply, so earlier entries remain
      // until new data arrives.
      BRANELORLeaderboard.instance.clear();
      // The reply must contain ranking_info with rankings and my_extra, plus a world table. A
      // missing table yields null and the following lookups throw.
      ArrayList rankings = (((result["ranking_info"] as Hashtable)["rankings"])) as ArrayList;
      My_Extra = ((result["ranking_info"] as Hashtable)["my_extra"]) as ArrayList;
      Hashtable world = result["world"] as Hashtable;
      // With an empty list, the tournament end and round are left unchanged.
      if (rankings.Count == 0) {
        showNoRankingCell();
      }
      else {
        // Rankings are sorted by best_score before ranks are assigned; rank is position plus one.
        rankings.Sort(new ScoreComparer("best_score"));        
        int score_reset_after = BRANELORSysUtil.toInt(world["score_reset_after"].ToString());
        // The tournament end is the current server UTC time plus score_reset_after seconds, e.g.
        // 3600 gives one hour from now.
        System.DateTime end_date = OSTimeManager.instance.UTCNow.AddSeconds(score_reset_after);
        int tournament_seq = BRANELORSysUtil.toInt(world["round"].ToString());
        GameStatManager.instance.setTournamentEnd(end_date, tournament_seq);
        GameProgressManager.GetInstance().Round = tournament_seq.ToString();
        for (int i = 0; i < rankings.Count; i++) {
          // Ranks follow the sorted order, so index 0 becomes rank 1.
          BRANELORSocialUser ku = BRANELORLeaderboard.instance.getSocialUser(rankings[i] as Hashtable, i + 1);
          BRANELORLeaderboard.instance.AddEntry(ku);
        }
        print("got ranking:" + BRANELORLeaderboard.instance.rankings.Count);
      }
      yield return StartCoroutine(scrollPanel.coFillGrids(ranking_category));
      // Filling the grid spans frames, so the request is checked again before the UI is updated.
      if (seq != rankingRequestSeq) {
        yield break;
      }
      toggleNoRankingInfo(BRANELORLeaderboard.instance.rankings.Count == 0);
      scrollPanel.GetComponent<UIPanel>().alpha = 1;
    }
  }

  void showNoRankingCell() {
  }

  public void cancelDialog() {
    scrollPanel.cancel();
    base.cancelDialog();
  }

  public void onRankingCategorySelected() {
    // The handler also runs when a toggle turns off. Only the tab being turned on starts a
    // request, and guests never do.
    if (UIToggle.current.value)
    {
      if (!DorroRix.MonoSingletonBase<OS_LoginManager>.instance.IsGuestLogin)
      {
        UI_RankingCategoryTab tab = UIToggle.current.GetComponent<UI_RankingCategoryTab>();
        ranking_category = tab.category;
        print("category:" + ranking_category);
        // A zero delay still advances the request counter right away, superseding any request in
        // flight.
        StartCoroutine(retrieveRanking(0));
      }      
    }
  }

  /// <summary>
  /// Starts a story game through the stage select panel if one exists, and closes this popup either
  /// way.
  /// </summary>
  public void startNewGameDirectly() {
    BRANELORStageSelectPanelController controller = GameObject.FindObjectOfType(
       typeof(BRANELORStageSelectPanelController)) as BRANELORStageSelectPanelController;
    if (controller != null) {
      controller.onGameStart();
    }
    close();
  }

  private void toggleNoRankingInfo(bool show) {
    pnlNoRankingInfo.gameObject.SetActive(show);
  }


  public void onGameStart()
  {
    StartCoroutine(coOnGameStart());
  }

  IEnumerator coOnGameStart()
  {
    // Survival mode is set before the stage is chosen and team select opens.
    OS_TeamManager.instance.setStartModeSurvival();
    OS_LevelResourceManager.instance.pickRandomSurvivalStage();
    LanteZoManager.instance.openMissionTeamSelect();
    yield return null;
  }

  private void kakao_migrate()
  {
    LanteZoManager.instance.setMigrate();

  }
}
