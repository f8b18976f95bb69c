using UnityEngine;
using System.Collections;

/// <summary>
/// The versus battle log, one Cell_VSBattleLog per log entry in the order given.
/// </summary>
public class UIMCSScrollPanelVSBattleLog : UIMCSScrollPanel {

	public IEnumerator coFillGrids(ArrayList battleLogs) {
		clearGrid();

		foreach (Hashtable battleLog in battleLogs) {
			addCell().GetComponent<Cell_VSBattleLog>().load(battleLog);
		}

		yield return StartCoroutine(show());
	}
}
