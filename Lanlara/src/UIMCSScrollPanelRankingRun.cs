/*
 * Only the row type differs from UIMCSScrollPanelRanking: the inherited coFillGrids calls this
 * loadCell once per leaderboard entry, in ranking order.
 */
using UnityEngine;

/// <summary>
/// The ranking list of Cell_BattleRankingRun rows.
/// </summary>
public class UIMCSScrollPanelRankingRun : UIMCSScrollPanelRanking {

	protected override void loadCell(GameObject cell, int cellIndex, BRANELORSocialUser user, UI_RankingCategoryTab.RANKING_CATEGORY category) {
		Cell_BattleRankingRun ranking = cell.GetComponent<Cell_BattleRankingRun>();
		ranking.rankingCategory = category;
		// cellIndex is the entry's 0-based leaderboard index.
		ranking.load(cellIndex, user, false);
	}
}
