using UnityEngine;

/// <summary>
/// Base of the cells that a UIMCSScrollPanel places in its grid.
/// </summary>
public class UIMCSCell : MonoBehaviour {

	/// <summary>
	/// Called by the scroll panel once the cell is laid out, so that pictures are fetched only for
	/// cells that were kept. A cell without a picture keeps this empty one.
	/// </summary>
	public virtual void loadPhoto() {
	}
}
