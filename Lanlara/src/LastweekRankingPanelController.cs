using UnityEngine;

/// <summary>
/// Shown once when a new tournament starts: last week's final board, from the leaderboard still
/// loaded, with each row's rank and score taken as last week's.
/// </summary>
public class LastweekRankingPanelController : UIMCSMessageBox {

	public UIGrid grid;
	public GameObject cellPrefab;

	protected override void Awake() {
		base.Awake();

		for (int i = 0; i < BRANELORLeaderboard.instance.rankings.Count; i++) {
			Cell_BattleRanking cell = NGUITools.AddChild(grid.gameObject, cellPrefab).GetComponent<Cell_BattleRanking>();
			// With isLastweek the shown rank is the cell index, so it counts from 1.
			cell.load(i + 1, BRANELORLeaderboard.instance.getUser(i), false, true);
		}
		grid.Reposition();
	}
}
