using UnityEngine;

/// <summary>
/// Addition to a horizontally dragged panel whose grid holds one page per cell: it works out which
/// page is in view and tells pageChangedReceiver through onGridPageChanged(int) when that changes.
/// </summary>
public class UIDraggablePageAddtion : MonoBehaviour {

	public UIGrid grid;
	public GameObject pageChangedReceiver;

	private int currentPage = 0;

	/// <summary>
	/// Dragging moves this panel left, so the page is the offset over the cell width, e.g. with
	/// cells 640 wide an x of -1300 is page 2. It is kept within the pages the grid has.
	/// </summary>
	void LateUpdate() {
		int pageCount = grid.transform.childCount;
		if (pageCount == 0) {
			return;
		}

		int page = Mathf.Clamp((int)Mathf.Round(-transform.localPosition.x / grid.cellWidth), 0, pageCount - 1);
		if (page != currentPage) {
			currentPage = page;
			pageChangedReceiver.SendMessage("onGridPageChanged", page, SendMessageOptions.DontRequireReceiver);
		}
	}
}
