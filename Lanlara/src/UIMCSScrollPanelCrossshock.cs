using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The list of promoted games, one Cell_CrossShockGameInfo each.
/// </summary>
public class UIMCSScrollPanelCrossshock : UIMCSScrollPanel {

	public IEnumerator coFillGrids(List<CrossshockGameInfo> gameList) {
		clearGrid();

		foreach (CrossshockGameInfo gameInfo in gameList) {
			addCell().GetComponent<Cell_CrossShockGameInfo>().load(gameInfo);
		}

		yield return StartCoroutine(show());
	}
}
