/*
 * Builds rows from cellPrefab as children of this object, fills each one from a commander, a unit
 * or an empty placeholder, and tracks it in cells. reset empties the list and destroys all
 * children.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMCS_VSTeamTable : MonoBehaviour {

    public GameObject cellPrefab;
    public List<UIMCS_CellTemVS> cells;
    void Awake() {
        cells = new List<UIMCS_CellTemVS>();
    }

    public void reset() {
        cells.Clear();
        // Destroy takes effect at the end of the frame, so a childCount read right after reset
        // still includes the old cells.
        for (int i = transform.childCount - 1; i >= 0; --i) {
            Transform t = transform.GetChild(i);
            Destroy(t.gameObject);
        }
    }

    public void addCell(OS_TeamMemberCommander commander) {
        UIMCS_CellTemVS cellTeam = NGUITools.AddChild(this.gameObject, cellPrefab).GetComponent<UIMCS_CellTemVS>();
        // The suffix is the child count after adding, so the first cell in an empty table gets
        // "_01".
        cellTeam.gameObject.name = cellTeam.gameObject.name + "_" + transform.childCount.ToString("00");

        cellTeam.setMemberInfo(commander);
        cells.Add(cellTeam);
    }

    public void addCell(OS_TeamMemberUnit unit) {
        UIMCS_CellTemVS cellTeam = NGUITools.AddChild(this.gameObject, cellPrefab).GetComponent<UIMCS_CellTemVS>();
        cellTeam.gameObject.name = cellTeam.gameObject.name + "_" + transform.childCount.ToString("00");

        cellTeam.setMemberInfo(unit);
        cells.Add(cellTeam);
    }

    /// <summary>
    /// Adds a placeholder cell, which still counts in cells and in the name numbering.
    /// </summary>
    public void addCellEmpty() {
        UIMCS_CellTemVS cellTeam = NGUITools.AddChild(this.gameObject, cellPrefab).GetComponent<UIMCS_CellTemVS>();
        cellTeam.gameObject.name = cellTeam.gameObject.name + "_" + transform.childCount.ToString("00");

        cellTeam.setEmpty();
        cells.Add(cellTeam);
    }
}
