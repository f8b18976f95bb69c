using UnityEngine;

/// <summary>
/// Marks where a native web view goes over this panel. Each corner is a marker object in the UI;
/// its screen position is given in pixels from the top left, as the native view is placed.
/// </summary>
public class BRANELORWebViewBounds : MonoBehaviour {
	public Transform leftTop;
	public Transform rightBottom;
	public Transform mostLeft;
	public Transform mostRight;

	public Vector2 getLTPosition() {
		return toScreenPosition(leftTop);
	}

	public Vector2 getRBPosition() {
		return toScreenPosition(rightBottom);
	}

	public Vector2 getMostLeftPosition() {
		return toScreenPosition(mostLeft);
	}

	public Vector2 getMostRightPosition() {
		return toScreenPosition(mostRight);
	}

	/// <summary>
	/// The UI camera gives y from the bottom of the screen; it is turned to count from the top.
	/// </summary>
	Vector2 toScreenPosition(Transform marker) {
		Vector3 p = UICamera.mainCamera.WorldToScreenPoint(marker.position);
		return new Vector2(p.x, Screen.height - p.y);
	}
}
