/*
 * Fetches the run ranking for the chosen category tab into the shared BRANELORLeaderboard and
 * shows it in the run scroll panel. Entries are sorted by best_score. The flow matches the battle
 * ranking panel: a tab toggle starts retrieveRanking, a request counter throws away superseded
 * responses, and the list stays hidden until the newest result has filled the grids. Guests see
 * the not-available panel, and tab changes send them no request. Starting a game from here puts
 * the team in run mode and opens mission team selection.
 */
using DorroRix;
using System;
using System.Collections;
using UnityEngine;

public class BRANELORRunBattlePanelController : UIMCSMessageBox
{
	public UIGrid grid;
	public UIMCSScrollPanelRankingRun scrollPanel;
	public UIPanel pnlNoRankingInfo;
	public UIPanel pnlRankingNotAvailableForGuest;
	public static BRANELORRunBattlePanelController instance;
	private UI_RankingCategoryTab.RANKING_CATEGORY ranking_category;
	/// <summary>
	/// Each retrieveRanking call increments this; older coroutines compare their captured value
	/// against it and stop once a newer request exists.
	/// </summary>
	private int rankingRequestSeq;

	public ArrayList My_Extra
	{
		get;
		set;
	}

	private void Awake()
	{
		BRANELORRunBattlePanelController.instance = this;
		base.Awake();
	}

	private void Start()
	{
		base.Start();
		OS_RequestCommander.instance.reset();
		this.toggleNoRankingInfo(false);
		if (MonoSingletonBase<OS_LoginManager>.instance.IsGuestLogin)
		{
			this.pnlRankingNotAvailableForGuest.gameObject.SetActive(true);
		}
		else
		{
			this.pnlRankingNotAvailableForGuest.gameObject.SetActive(false);
		}
		// The scroll panel's loading indicator starts hidden.
		this.scrollPanel.loadingPanel.gameObject.SetActive(false);
	}

	protected override void onDidPopup()
	{
		MonoBehaviour.print("onDidPopup");
	}

	private IEnumerator retrieveRanking(float delay)
	{
		// The delay lets a later call bump the counter first, which cancels this one before any
		// request is sent.
		int seq = ++this.rankingRequestSeq;
		yield return new WaitForSeconds(delay);
		if (seq != this.rankingRequestSeq)
		{
			yield break;
		}
		this.toggleNoRankingInfo(false);
		// The list stays invisible until a current, successful response has filled the grids; a
		// failed request leaves it hidden.
		this.scrollPanel.GetComponent<UIPanel>().alpha = 0f;
		MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_run_ranking(this.ranking_category));
		yield return base.StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
		if (www.wwwStatus == MCSWWW.WWW_STATUS.ok && seq == this.rankingRequestSeq)
		{
			Hashtable responseJson = (Hashtable)MiniJSON.jsonDecode(www.www.text);
			// The shared leaderboard is cleared only on a good response, so a failed request keeps
			// the old entries.
			BRANELORLeaderboard.instance.clear();
			ArrayList rankings = (responseJson["ranking_info"] as Hashtable)["rankings"] as ArrayList;
			this.My_Extra = ((responseJson["ranking_info"] as Hashtable)["my_extra"] as ArrayList);
			Hashtable world = responseJson["world"] as Hashtable;
			if (rankings.Count == 0)
			{
				this.showNoRankingCell();
			}
			else
			{
				// Ranks come from the order after this sort: index 0 becomes rank 1.
				rankings.Sort(new ScoreComparer("best_score"));
				int score_reset_after = BRANELORSysUtil.toInt(world["score_reset_after"].ToString());
				// score_reset_after is seconds from now, so 7200 puts the tournament end two hours
				// after the current UTC time.
				DateTime end_date = MonoSingletonBase<OSTimeManager>.instance.UTCNow.AddSeconds(score_reset_after);
				int tournament_seq = BRANELORSysUtil.toInt(world["round"].ToString());
				GameStatManager.instance.setTournamentEnd(end_date, tournament_seq);
				GameProgressManager.GetInstance().Round = tournament_seq.ToString();
				for (int i = 0; i < rankings.Count; i++)
				{
					BRANELORSocialUser socialUser = BRANELORLeaderboard.instance.getSocialUser(rankings[i] as Hashtable, i + 1);
					BRANELORLeaderboard.instance.AddEntry(socialUser);
				}
				MonoBehaviour.print("got ranking:" + BRANELORLeaderboard.instance.rankings.Count);
			}
			yield return base.StartCoroutine(this.scrollPanel.coFillGrids(this.ranking_category));
			// A newer tab may have been chosen while the grids were filling, and then the newer
			// coroutine controls the UI instead.
			if (seq != this.rankingRequestSeq)
			{
				yield break;
			}
			this.toggleNoRankingInfo(BRANELORLeaderboard.instance.rankings.Count == 0);
			this.scrollPanel.GetComponent<UIPanel>().alpha = 1f;
		}
	}

	private void showNoRankingCell()
	{
	}

	public void cancelDialog()
	{
		// The scroll panel is cancelled before the base dialog is dismissed.
		this.scrollPanel.cancel();
		base.cancelDialog();
	}

	public void onRankingCategorySelected()
	{
		// Only the toggle being switched on counts, so each tab change sends one request; guests
		// send none.
		if (UIToggle.current.value && !MonoSingletonBase<OS_LoginManager>.instance.IsGuestLogin)
		{
			UI_RankingCategoryTab tab = UIToggle.current.GetComponent<UI_RankingCategoryTab>();
			this.ranking_category = tab.category;
			MonoBehaviour.print("category:" + this.ranking_category);
			base.StartCoroutine(this.retrieveRanking(0f));
		}
	}

	public void startNewGameDirectly()
	{
		BRANELORStageSelectPanelController braneLorStageSelectPanelController = UnityEngine.Object.FindObjectOfType<BRANELORStageSelectPanelController>();
		if (braneLorStageSelectPanelController != null)
		{
			braneLorStageSelectPanelController.onGameStart();
		}
		this.close();
	}

	private void toggleNoRankingInfo(bool show)
	{
		this.pnlNoRankingInfo.gameObject.SetActive(show);
	}

	public void onGameStart()
	{
		base.StartCoroutine(this.coOnGameStart());
	}

	private IEnumerator coOnGameStart()
	{
		// Unlike the battle panel, this path has no opponent check and goes straight to team
		// selection.
		OS_TeamManager.instance.setStartModeRun();
		LanteZoManager.instance.openMissionTeamSelect();
		yield return null;
	}

	private void kakao_migrate()
	{
		LanteZoManager.instance.setMigrate();
	}
}
