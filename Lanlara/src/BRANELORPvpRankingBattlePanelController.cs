/*
 * Fetches the battle ranking for the chosen category tab, refills the shared BRANELORLeaderboard
 * with it and shows it in the PvP scroll panel. A tab toggle calls onRankingCategorySelected,
 * which starts the retrieveRanking coroutine. That coroutine requests the server, parses the JSON
 * reply, records the tournament end and round, then waits for coFillGrids. A request counter
 * shared by every running coroutine lets only the newest request change the view. The dialog can
 * also start a versus game or hand off to the stage select panel.
 */
using DorroRix;
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Leaderboard dialog for battle rankings. Each category tab toggle reloads the list from the
/// server into the shared BRANELORLeaderboard.
/// </summary>
public class BRANELORPvpRankingBattlePanelController : UIMCSMessageBox
{
	public UIGrid grid;
	public UIMCSScrollPanelRankingPvp scrollPanel;
	public UIPanel pnlNoRankingInfo;
	public UIPanel pnlRankingNotAvailableForGuest;
	/// <summary>
	/// Set in Awake, so it holds whichever panel woke last.
	/// </summary>
	public static BRANELORPvpRankingBattlePanelController instance;
	private UI_RankingCategoryTab.RANKING_CATEGORY ranking_category;
	/// <summary>
	/// Each retrieveRanking call increments this; a coroutine whose captured value no longer
	/// matches it has been superseded and stops touching the UI.
	/// </summary>
	private int rankingRequestSeq;

	/// <summary>
	/// Holds the my_extra list from the last successful, still-current response; a failed or
	/// superseded request leaves it unchanged.
	/// </summary>
	public ArrayList My_Extra
	{
		get;
		set;
	}

	private void Awake()
	{
		BRANELORPvpRankingBattlePanelController.instance = this;
		base.Awake();
	}

	private void Start()
	{
		base.Start();
		OS_RequestCommander.instance.reset();
		this.toggleNoRankingInfo(false);
		if (!MonoSingletonBase<OS_LoginManager>.instance.IsGuestLogin)
		{
			this.pnlRankingNotAvailableForGuest.gameObject.SetActive(false);
		}
		else
		{
			this.pnlRankingNotAvailableForGuest.gameObject.SetActive(true);
		}
	}

	protected override void onDidPopup()
	{
		MonoBehaviour.print("onDidPopup");
	}

	private IEnumerator retrieveRanking(float delay)
	{
		// If tab A is tapped and then tab B, A gets seq 1 and B gets seq 2; when A resumes it sees
		// 2 and quits, so only B's result is shown.
		int seq = ++this.rankingRequestSeq;
		yield return new WaitForSeconds(delay);
		if (seq != this.rankingRequestSeq)
		{
			yield break;
		}
		this.toggleNoRankingInfo(false);
		// The list is hidden while loading, and only a successful, current request sets alpha back
		// to 1, so after a failed request the list stays hidden.
		this.scrollPanel.GetComponent<UIPanel>().alpha = 0f;
		MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_pvp_ranking(this.ranking_category));
		yield return base.StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
		if (www.wwwStatus == MCSWWW.WWW_STATUS.ok && seq == this.rankingRequestSeq)
		{
			Hashtable responseJson = (Hashtable)MiniJSON.jsonDecode(www.www.text);
			// The shared leaderboard is cleared only once a good response arrives, so a failed
			// request keeps the previous entries.
			BRANELORLeaderboard.instance.clear();
			ArrayList rankings = (responseJson["ranking_info"] as Hashtable)["rankings"] as ArrayList;
			this.My_Extra = ((responseJson["ranking_info"] as Hashtable)["my_extra"] as ArrayList);
			Hashtable world = responseJson["world"] as Hashtable;
			// The world values are read only when there is at least one ranking, so an empty list
			// leaves the tournament end and round unchanged.
			if (rankings.Count == 0)
			{
				this.showNoRankingCell();
			}
			else
			{
				rankings.Sort(new ScoreComparer("battle_point"));
				int score_reset_after = BRANELORSysUtil.toInt(world["score_reset_after"].ToString());
				// score_reset_after is a count of seconds from now, so 3600 puts the end one hour
				// after the current UTC time.
				DateTime end_date = MonoSingletonBase<OSTimeManager>.instance.UTCNow.AddSeconds(score_reset_after);
				int tournament_seq = BRANELORSysUtil.toInt(world["round"].ToString());
				GameStatManager.instance.setTournamentEnd(end_date, tournament_seq);
				GameProgressManager.GetInstance().Round = tournament_seq.ToString();
				for (int i = 0; i < rankings.Count; i++)
				{
					// Rank comes from the position after sorting: the first entry is rank 1, the
					// second rank 2.
					BRANELORSocialUser socialUser = BRANELORLeaderboard.instance.getSocialUser(rankings[i] as Hashtable, i + 1);
					BRANELORLeaderboard.instance.AddEntry(socialUser);
				}
				MonoBehaviour.print("got ranking:" + BRANELORLeaderboard.instance.rankings.Count);
			}
			yield return base.StartCoroutine(this.scrollPanel.coFillGrids(this.ranking_category));
			// Checked again because the user may have picked another tab while the grids were
			// filling.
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
		this.scrollPanel.cancel();
		base.cancelDialog();
	}

	public void onRankingCategorySelected()
	{
		// UIToggle.current fires for the tab being switched off as well as the one being switched
		// on; acting only on the "on" event sends one request per tab change.
		if (UIToggle.current.value)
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
		// The dialog closes whether or not a stage select panel was found.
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
		// VS mode and a random stage are set before the opponent check, so both are in place on
		// either path.
		OS_TeamManager.instance.setStartModeVS();
		OS_LevelResourceManager.instance.pickRandomVSStage();
		// With no opponent found yet, the versus panel finds one first.
		if (OS_TeamManager.instance.other == null)
		{
			KakaoLBManager.instance.openPvp();
			yield break;
		}
		bool startSkipServerTicket = false;
		if (startSkipServerTicket)
		{
			LanteZoManager.instance.doStartGame();
		}
		else
		{
			LanteZoManager.instance.onGameStart();
		}
		yield return null;
	}

	private void kakao_migrate()
	{
		LanteZoManager.instance.setMigrate();
	}
}
