using UnityEngine;

/// <summary>
/// Blinks a widget by swinging its alpha between minAlpha and 1 while the component is enabled.
/// </summary>
public class UIAlphaBlinkM : MonoBehaviour {

	public UIWidget widget;
	public float minAlpha = 0.2f;
	public float period = 1.0f;

	/// <summary>
	/// One full blink, down and back up, takes period seconds.
	/// </summary>
	void Update() {
		float phase = (1f - Mathf.Cos(Time.time * 2f * (float)System.Math.PI / period)) / 2f;
		widget.alpha = Mathf.Lerp(1f, minAlpha, phase);
	}
}
