/// <summary>
/// Events that GameStatManager publishes through EventRouter.
/// </summary>
public enum GAME_STAT_EVENT {
	GAMEOVER_PANEL_ANIMATION_STARMOVEING_START,
}
