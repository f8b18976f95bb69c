/*
 * Fills the grid with one cell per unit in the product list at Start, then repositions the grid
 * once after all cells exist.
 */
using UnityEngine;

public class BRANELORUnitPopupWindowController : MonoBehaviour
{
  public GameProgressManager.PLAYER_PROP propType;
  public UIGrid grid;

  void Start()
  {
    foreach (OS_PR_Unit unit in OS_Products.instance.units)
      addCell(unit.unit_id);
    grid.Reposition();
  }

  public void addCell(string unit_id)
  {
    BRANELORUnitPropWindowCell cell = BRANELORSysUtil.createUI<BRANELORUnitPropWindowCell>("player_prop_window_cell_units");
    BRANELORSysUtil.makeChild(cell.gameObject, grid.gameObject);
    // Parenting can leave an offset, rotation or scale behind, so the local transform is reset;
    // the later Reposition then moves the cell to its grid slot.
    cell.gameObject.transform.localPosition = Vector3.zero;
    cell.gameObject.transform.localRotation = Quaternion.identity;
    cell.gameObject.transform.localScale = new Vector3(1, 1, 1);
    cell.load(unit_id);
  }
}
