using UnityEngine;

/// <summary>
/// "MAX" tag shown on a commander whose special level has reached special_level_max.
/// </summary>
public class OS_UI_TagCommanderSPLevelMax : MonoBehaviour {

	/// <summary>
	/// Uses the effective special level, so a commander still being upgraded to the top level is
	/// not tagged until the upgrade finishes.
	/// </summary>
	public void setCommanderInfo(OS_PD_CommanderInfo ci) {
		gameObject.SetActive(OS_CommanderDB.instance.isSpecialLevelFullUp(ci));
	}
}
