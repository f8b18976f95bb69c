using UnityEngine;

/// <summary>
/// Pop effect of a panel: it springs in from a larger scale.
/// </summary>
public class PanelEffect : MonoBehaviour {

	public float popScale = 1.5f;
	public float popTime = 0.3f;

	/// <summary>
	/// Ignores the time scale, so it also plays while the game is paused.
	/// </summary>
	public void pop() {
		iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.one * popScale,
		                                         "time", popTime,
		                                         "easetype", "spring",
		                                         "ignoretimescale", true));
	}
}
