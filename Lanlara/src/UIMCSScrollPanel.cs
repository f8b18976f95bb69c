using UnityEngine;
using System.Collections;

/// <summary>
/// A scrolled list whose cells are clones of cellPrefab in grid. The variants fill the grid from
/// their own data and then run show; cancel stops the photo loading that show is still doing,
/// e.g. when the dialog holding the list closes.
/// </summary>
public class UIMCSScrollPanel : MonoBehaviour {

	public UIGrid grid;
	public GameObject cellPrefab;
	/// <summary>
	/// Optional; shown while the list is being filled.
	/// </summary>
	public UIMCSLoadingPanel loadingPanel;

	bool cancelled;

	/// <summary>
	/// Lays out the cells in the grid, then loads their photos one cell a frame until cancel.
	/// </summary>
	public IEnumerator show() {
		cancelled = false;
		// Cells removed by clearGrid go at the end of this frame, before the layout.
		yield return null;
		grid.Reposition();
		setLoading(false);

		foreach (UIMCSCell cell in grid.GetComponentsInChildren<UIMCSCell>()) {
			if (cancelled) yield break;
			cell.loadPhoto();
			yield return null;
		}
	}

	public void cancel() {
		cancelled = true;
	}

	/// <summary>
	/// Starts a new fill: the old cells are removed.
	/// </summary>
	protected void clearGrid() {
		setLoading(true);
		GameUtil.clearChildren(grid.transform);
	}

	protected GameObject addCell() {
		return NGUITools.AddChild(grid.gameObject, cellPrefab);
	}

	void setLoading(bool loading) {
		if (loadingPanel != null) {
			loadingPanel.gameObject.SetActive(loading);
		}
	}
}
