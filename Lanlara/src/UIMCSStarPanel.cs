using UnityEngine;

public class UIMCSStarPanel : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Animation event. It needs a BRANELOR_Shakable on this object or a parent, whose camera it
	/// shakes.
	/// </summary>
	void OnStarAnimationDone() {
		AudioController.Play("sfx_clear_star_impact");

		NGUITools.FindInParents<BRANELOR_Shakable>(gameObject).shakeCamera(0.12f, Vector3.one*5f);
	}

	void OnStarAnimationStartShort() {
		AudioController.Play("sfx_star_moving");
	}

	void OnStarAnimationStartLong() {
		AudioController.Play("sfx_star_moving");
	}
}
