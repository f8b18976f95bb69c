using UnityEngine;

/// <summary>
/// Pulsing scale that draws the eye to a button; SetAnimate turns the pulse on and off.
/// </summary>
public class UIMCSAnimation : MonoBehaviour {

	public float scaleAmount = 0.1f;
	public float period = 0.6f;

	private bool animating = false;
	private Vector3 baseScale;
	private float startTime;

	void Awake() {
		baseScale = transform.localScale;
	}

	/// <summary>
	/// Turning it off puts the scale back as it was; turning it on again restarts the pulse.
	/// </summary>
	public void SetAnimate(bool animate) {
		if (animate == animating) {
			return;
		}

		animating = animate;
		startTime = Time.time;
		if (!animate) {
			transform.localScale = baseScale;
		}
	}

	/// <summary>
	/// The scale swings smoothly between 1 and 1 + scaleAmount once per period.
	/// </summary>
	void Update() {
		if (animating) {
			float phase = (1f - Mathf.Cos((Time.time - startTime) * 2f * (float)System.Math.PI / period)) / 2f;
			transform.localScale = baseScale * (1f + scaleAmount * phase);
		}
	}
}
