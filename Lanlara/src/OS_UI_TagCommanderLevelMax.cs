using UnityEngine;

/// <summary>
/// "MAX" tag shown on a commander whose level has reached the top of its exp table.
/// </summary>
public class OS_UI_TagCommanderLevelMax : MonoBehaviour {

	/// <summary>
	/// The tag shows when the commander's level equals its highest level, e.g. with 10 exp
	/// thresholds it shows from level 10 on.
	/// </summary>
	public void setCommanderInfo(OS_PD_CommanderInfo ci) {
		gameObject.SetActive(OS_CommanderDB.instance.getCommanderLevel(ci) >= OS_CommanderDB.instance.getCommanderLevelMax(ci));
	}
}
