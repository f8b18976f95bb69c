/*
 * Builds rows from cellPrefab as children of this object, fills each one from a commander record
 * or a unit id, and tracks it in cells. reset empties the list and destroys all children.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMCS_VSTeamSockTable : MonoBehaviour {

    public GameObject cellPrefab;
    public List<UIMCS_CellTemStock> cells;
    void Awake() {
        cells = new List<UIMCS_CellTemStock>();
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

    public void addCell(OS_PD_CommanderInfo commander) {
        UIMCS_CellTemStock cellTeam = NGUITools.AddChild(this.gameObject, cellPrefab).GetComponent<UIMCS_CellTemStock>();
        // The suffix is the child count after adding, so the first cell in an empty table gets
        // "_01".
        cellTeam.gameObject.name = cellTeam.gameObject.name + "_" + transform.childCount.ToString("00");

        cellTeam.setSockInfo(commander);
        cells.Add(cellTeam);
    }

    public void addCell(string unit_id) {
        UIMCS_CellTemStock cellTeam = NGUITools.AddChild(this.gameObject, cellPrefab).GetComponent<UIMCS_CellTemStock>();
        cellTeam.gameObject.name = cellTeam.gameObject.name + "_" + transform.childCount.ToString("00");

        cellTeam.setSockInfo(unit_id);
        cells.Add(cellTeam);
    }

    public void addCell(OS_TeamMemberUnit unit) {
    }
}
