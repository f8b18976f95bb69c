using UnityEngine;

/// <summary>
/// Bar of an upgrade row: the current value and the value after the next upgrade, both out of the
/// value at the top level.
/// </summary>
public class OS_UI_UpgradeSlider : MonoBehaviour {

	public UISlider	sliderCurrent;
	public UISlider	sliderNext;
	public UILabel	lblCurrent;
	public UILabel	lblNext;

	/// <summary>
	/// For example 20, 25 of 50 fills the current bar to 0.4 and the next bar to 0.5. At the top
	/// level current and next are equal and both bars are full.
	/// </summary>
	public void setValue(float current, float next, float max) {
		sliderCurrent.value	= max > 0 ? current / max : 0f;
		sliderNext.value	= max > 0 ? next / max : 0f;

		lblCurrent.text		= current.ToString("0.#");
		lblNext.text		= next.ToString("0.#");
	}
}
