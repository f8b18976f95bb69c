using UnityEngine;
using System.Collections;

/// <summary>
/// The ranking list: one Cell_BattleRanking per entry of BRANELORLeaderboard, in ranking order.
/// The other ranking lists change only the cell.
/// </summary>
public class UIMCSScrollPanelRanking : UIMCSScrollPanel {

	/// <summary>
	/// The leaderboard must be loaded for the category first.
	/// </summary>
	public IEnumerator coFillGrids(UI_RankingCategoryTab.RANKING_CATEGORY category) {
		clearGrid();

		for (int i = 0; i < BRANELORLeaderboard.instance.rankings.Count; i++) {
			loadCell(addCell(), i, BRANELORLeaderboard.instance.getUser(i), category);
		}

		yield return StartCoroutine(show());
	}

	protected virtual void loadCell(GameObject cell, int cellIndex, BRANELORSocialUser user, UI_RankingCategoryTab.RANKING_CATEGORY category) {
		Cell_BattleRanking ranking = cell.GetComponent<Cell_BattleRanking>();
		ranking.rankingCategory = category;
		ranking.load(cellIndex, user, false);
	}
}
