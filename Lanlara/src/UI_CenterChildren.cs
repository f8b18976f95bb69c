using UnityEngine;

/// <summary>
/// Keeps the active children of a table centred on it horizontally. Set repositionNow after the
/// table has laid its children out; they are shifted on the next LateUpdate.
/// </summary>
public class UI_CenterChildren : MonoBehaviour {

	public bool repositionNow = false;

	/// <summary>
	/// For example children at x 0, 100 and 200 move to -100, 0 and 100.
	/// </summary>
	void LateUpdate() {
		if (!repositionNow) {
			return;
		}
		repositionNow = false;

		float minX = float.MaxValue;
		float maxX = float.MinValue;
		int count = 0;
		for (int i = 0; i < transform.childCount; i++) {
			Transform child = transform.GetChild(i);
			if (child.gameObject.activeSelf) {
				minX = Mathf.Min(minX, child.localPosition.x);
				maxX = Mathf.Max(maxX, child.localPosition.x);
				count++;
			}
		}
		if (count == 0) {
			return;
		}

		float offset = (minX + maxX) / 2f;
		for (int i = 0; i < transform.childCount; i++) {
			Transform child = transform.GetChild(i);
			if (child.gameObject.activeSelf) {
				child.localPosition = new Vector3(child.localPosition.x - offset, child.localPosition.y, child.localPosition.z);
			}
		}
	}
}
