/// <summary>
/// A part of an upgrade panel (a stat row, the add-unit row, the unlock row, the commander
/// upgrade-in-progress view) that redraws itself from the selected unit or commander on request.
/// </summary>
public interface IUpgradeContentsPanel {
	void invalidate();
}
