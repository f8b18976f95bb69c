using UnityEngine;

/// <summary>
/// A checkbox, such as a shop tab, that can also be lit up.
/// </summary>
public class UIMCSCheckbox : UIToggle {
	public GameObject highlightObject;

	public void highlight(bool on) {
		highlightObject.SetActive(on);
	}
}
