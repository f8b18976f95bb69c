using UnityEngine;

/// <summary>
/// Info panel of the commander picked in the commander list. The upgrade views below it read the
/// picked commander from pd_commander.
/// </summary>
public class OS_UI_CommanderSelectedInfoPanel : MonoBehaviour {
	public OS_PD_CommanderInfo pd_commander;

	void OnEnable() {
		BRANELORPlayerPropWindowCell.OnCommanderCellSelected += HandleOnCommanderCellSelected;
	}

	void OnDisable() {
		BRANELORPlayerPropWindowCell.OnCommanderCellSelected -= HandleOnCommanderCellSelected;
	}

	/// <summary>
	/// Takes the picked commander from the player's inventory and has every upgrade view under the
	/// panel redraw for it.
	/// </summary>
	void HandleOnCommanderCellSelected(string inventory_id) {
		pd_commander = OS_PlayerData.instance.getCommander(inventory_id);

		foreach (IUpgradeContentsPanel contents in GetComponentsInChildren<IUpgradeContentsPanel>()) {
			contents.invalidate();
		}
	}
}
