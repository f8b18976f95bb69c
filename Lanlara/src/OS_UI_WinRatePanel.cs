using UnityEngine;

/// <summary>
/// Versus win rate: "N wins in M battles" and a bar filled by the share of wins.
/// </summary>
public class OS_UI_WinRatePanel : MonoBehaviour {

	public UILabel	lblWinRate;
	public UISlider	barWinRate;

	/// <summary>
	/// With no battle yet the bar is empty, e.g. 3 wins in 4 battles fills it to 0.75.
	/// </summary>
	public void setCnt(int totalCnt, int winCnt) {
		lblWinRate.text = string.Format(TextManager.GetText("WIN_RATE_TITLE"), totalCnt, winCnt);
		barWinRate.value = totalCnt > 0 ? (float)winCnt / totalCnt : 0f;
	}
}
