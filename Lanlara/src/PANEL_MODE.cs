/// <summary>
/// Which panel the game-over screen shows: the main list, or the item select panel.
/// </summary>
public enum PANEL_MODE {
	normal,
	item,
}
