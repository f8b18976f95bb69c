/*
 * Only the row type differs from UIMCSScrollPanelRanking: the inherited coFillGrids calls this
 * loadCell once per leaderboard entry, in ranking order.
 */
using UnityEngine;

/// <summary>
/// The ranking list of Cell_BattleRankingSurvival rows.
/// </summary>
public class UIMCSScrollPanelRankingSurvival : UIMCSScrollPanelRanking {

	protected override void loadCell(GameObject cell, int cellIndex, BRANELORSocialUser user, UI_RankingCategoryTab.RANKING_CATEGORY category) {
		Cell_BattleRankingSurvival ranking = cell.GetComponent<Cell_BattleRankingSurvival>();
		ranking.rankingCategory = category;
		// cellIndex is the entry's 0-based leaderboard index, as in the base list.
		ranking.load(cellIndex, user, false);
	}
}
