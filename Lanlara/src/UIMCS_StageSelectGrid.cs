using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Grid of the stage cells of one battle area. Cells are created from cellPrefab and named by
/// index, so the grid keeps them in stage order.
/// </summary>
public class UIMCS_StageSelectGrid : MonoBehaviour {

	public GameObject cellPrefab;

	private List<UIMCS_CellStageSelect> cells = new List<UIMCS_CellStageSelect>();
	private List<OS_LevelInfo> levelInfos = new List<OS_LevelInfo>();

	/// <summary>
	/// Destroy is deferred to the end of the frame, so the list is cleared at once and cells added
	/// in the same frame are the only ones kept.
	/// </summary>
	public void reset() {
		cells.Clear();
		levelInfos.Clear();
		for (int i = transform.childCount - 1; i >= 0; --i) {
			Destroy(transform.GetChild(i).gameObject);
		}
	}

	public void addCell(int index, OS_LevelInfo levelInfo) {
		UIMCS_CellStageSelect cell = NGUITools.AddChild(gameObject, cellPrefab).GetComponent<UIMCS_CellStageSelect>();
		cell.gameObject.name = "stage_" + index.ToString("00");
		cell.setLevelInfo(levelInfo);
		cells.Add(cell);
		levelInfos.Add(levelInfo);
	}

	/// <summary>
	/// Selects the stage played last when it is in this area, otherwise the last unlocked stage,
	/// otherwise the first.
	/// </summary>
	public void defaultSelect() {
		if (cells.Count == 0) {
			return;
		}

		int picked = 0;
		for (int i = 0; i < levelInfos.Count; i++) {
			if (levelInfos[i].unlocked) {
				picked = i;
			}
		}
		for (int i = 0; i < levelInfos.Count; i++) {
			if (levelInfos[i].Level_id.Equals(OS_PlayerData.instance.playerExtra.recently_played_level_id)) {
				picked = i;
			}
		}

		cells[picked].OnStageSelected();
	}
}
