/*
 * Fetches the leaderboard for the active level and the chosen category, sorts it by best score,
 * and fills the scroll panel. It also records when the tournament round ends. Choosing a category
 * tab starts a new request. A sequence counter makes sure only the newest request updates the UI.
 */
using UnityEngine;
using System.Collections;

using DorroRix;
using System.Collections.Generic;
using GameAnalyticsSDK;



public class RankingPopupPanelController : UIMCSMessageBox
{
	// Ui.
	public UIGrid grid;
	public UIMCSScrollPanelRanking scrollPanel;
	public UILabel		lblTotalInvitationCnt;
	public UILabel		lblTodayInvitationAvailableCnt;

	public UIPanel pnlNoRankingInfo;
 
	int	totalInvitationCount;
	int	todayInvitationCount;
	ArrayList invitations;

	public static RankingPopupPanelController instance;

	UI_RankingCategoryTab.RANKING_CATEGORY ranking_category;
	/// <summary>
	/// Bumped on every request; a coroutine that finds a different value has been superseded and
	/// stops.
	/// </summary>
	int rankingRequestSeq;

	void Awake()
	{
		instance = this;
		base.Awake();
	}

	void Start()
	{
		base.Start();

		toggleNoRankingInfo(false);
	}
	
	protected override void onDidPopup()
	{
		print ("onDidPopup");
	}


	public ArrayList My_Extra {
		get;
		set;
	}

	IEnumerator retrieveRanking(float delay)
	{
		// The token is taken before the delay, so a tab chosen during the wait cancels this
		// request.
		int seq = ++rankingRequestSeq;
		yield return new WaitForSeconds(delay);
		if (seq != rankingRequestSeq)
		{
			yield break;
		}
		toggleNoRankingInfo(false);
		// The panel is hidden until the grid is filled. If the request fails or is superseded, it
		// stays at alpha 0.
		scrollPanel.GetComponent<UIPanel>().alpha = 0;

		MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_level_ranking(OS_LevelResourceManager.instance.activeLevelInfo.Level_id,this.ranking_category));
		yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
		
		if(www.wwwStatus == MCSWWW.WWW_STATUS.ok && seq == rankingRequestSeq) {
			Hashtable result = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
			BRANELORLeaderboard.instance.clear();
			// rankings and my_extra both come from the ranking_info object; world comes from the
			// top level.
			ArrayList rankings = ((result["ranking_info"] as Hashtable)["rankings"]) as ArrayList;
			My_Extra = ((result["ranking_info"] as Hashtable)["my_extra"] as ArrayList);

			Hashtable world = result["world"] as Hashtable;

			if(rankings.Count == 0) {
				// no rank
				showNoRankingCell ();
			}else {
				// Sorts in descending order, so the highest best_score becomes rank 1.
				rankings.Sort(new ScoreComparer("best_score"));

				int score_reset_after = BRANELORSysUtil.toInt(world["score_reset_after"].ToString());
				// score_reset_after is a count of seconds from now. For example, 3600 puts the end
				// one hour after the current UTC time.
				System.DateTime end_date = OSTimeManager.instance.UTCNow.AddSeconds(score_reset_after);
				int tournament_seq = BRANELORSysUtil.toInt(world["round"].ToString());
				GameStatManager.instance.setTournamentEnd(end_date,tournament_seq);
				GameProgressManager.GetInstance().Round = tournament_seq.ToString();

				for(int i=0;i<rankings.Count;i++) {
					// Ranks start at 1 and follow the sorted order.
					BRANELORSocialUser ku = BRANELORLeaderboard.instance.getSocialUser(rankings[i] as Hashtable,i+1);
					BRANELORLeaderboard.instance.AddEntry(ku);
				}
				print ("got ranking:"+BRANELORLeaderboard.instance.rankings.Count);
			}
			// reload.
			yield return StartCoroutine(scrollPanel.coFillGrids(ranking_category));
			// Filling the grid spans frames, so the token is checked again before the panel is
			// shown.
			if (seq != rankingRequestSeq)
			{
				yield break;
			}
			toggleNoRankingInfo(BRANELORLeaderboard.instance.rankings.Count == 0);
			scrollPanel.GetComponent<UIPanel>().alpha = 1;
		}
	}

	void showNoRankingCell()
	{

	}

	
	public void cancelDialog()
	{
		scrollPanel.cancel();
		base.cancelDialog();
	}

	public void onRankingCategorySelected()
	{
		if(UIToggle.current.value == true) {
			UI_RankingCategoryTab ct = UIToggle.current.GetComponent<UI_RankingCategoryTab>();
			ranking_category = ct.category;
			print ("category:"+ranking_category);
			StartCoroutine(retrieveRanking(0.0f));
		}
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


class ScoreComparer : IComparer {
	string key;
	public ScoreComparer(string key)
	{
		this.key = key;
	}

	/// <summary>
	/// Compares y to x to get descending order. Scores 300 and 500 return a positive value, so 500
	/// sorts first. int.Parse throws if a value is not an integer string.
	/// </summary>
	public int Compare (object x, object y)
	{
		// desc
		return int.Parse(((Hashtable)y)[this.key].ToString()).CompareTo(int.Parse(((Hashtable)x)[key].ToString()));
	}

}
