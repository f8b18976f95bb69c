using UnityEngine;

/// <summary>
/// The contents of a ranking row that is not a player: the invite row or the square (free bills)
/// row. The row's own click handler acts on the mode.
/// </summary>
public class UICellSpecialMode : MonoBehaviour {

	public GameObject pnlInvite;
	public GameObject pnlSquare;

	public void setMode(Cell_BattleRanking.SPECIAL_CELL_MODE mode) {
		pnlInvite.SetActive(mode == Cell_BattleRanking.SPECIAL_CELL_MODE.invite);
		pnlSquare.SetActive(mode == Cell_BattleRanking.SPECIAL_CELL_MODE.square);
	}
}
