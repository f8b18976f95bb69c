using UnityEngine;

/// <summary>
/// Loading overlay shown while a server request runs. It puts itself over every open panel, so
/// the screen below cannot be touched until LanteZoTools removes it.
/// </summary>
public class UIMCSLoadingPanel : MonoBehaviour {

	/// <summary>
	/// Like a message box, it goes under the GUI root anchor and is drawn 1000 deeper than the
	/// panels already there.
	/// </summary>
	void Awake() {
		GameObject anchor = GameObject.FindGameObjectWithTag("TAG_GUI_ROOT_ANCHOR");
		transform.parent		= anchor.transform;
		transform.localPosition	= Vector3.zero;
		transform.localScale	= Vector3.one;

		NGUITools.AdjustDepth(gameObject, 1000);
		NGUITools.NormalizePanelDepths(anchor);
	}
}
