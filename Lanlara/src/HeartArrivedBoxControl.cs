using UnityEngine;

/// <summary>
/// The home button that shows hearts (gifts) received from friends, with a count badge.
/// </summary>
public class HeartArrivedBoxControl : MonoBehaviour {

	/// <summary>
	/// Set in Awake: the last box to wake.
	/// </summary>
	public static HeartArrivedBoxControl instance;

	public UILabel lblBadgeCount;
	public GameObject badge;

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// No hearts are waiting: the badge shows 0 and is hidden.
	/// </summary>
	public void resetBadgeCount() {
		lblBadgeCount.text = "0";
		badge.SetActive(false);
	}

}
