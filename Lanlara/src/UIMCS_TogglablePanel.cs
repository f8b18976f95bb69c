/*
 * Hides or restores every UIWidget under this object by setting alpha, using the alphas captured
 * once in Awake.
 */
using UnityEngine;

public class UIMCS_TogglablePanel : MonoBehaviour {

	public UIWidget[] widgets;
	public float[] originalAlphass;

	void Awake() {
		// Widgets added after Awake are not tracked, and the two arrays stay aligned by index.
		widgets = GetComponentsInChildren<UIWidget>();
		originalAlphass = new float[widgets.Length];
		for (int i = 0; i < widgets.Length; i++) {
			originalAlphass[i] = widgets[i].alpha;
		}
	}

	// Use this for initialization
	void Start () {
	}
	
	public void SetToggle (bool on) {
		if (on) {
			for (int i = 0; i < widgets.Length; i++) {
				widgets[i].alpha  = originalAlphass[i];
			}
		}
		else {
			for (int i = 0; i < widgets.Length; i++) {
				widgets[i].alpha  = 0;
			}
		}
	}
}
