using UnityEngine;

/// <summary>
/// Player level-up display: the level label of the level-up display plus the player's name.
/// </summary>
public class OS_UI_PlayerLevelUp : OS_UI_LevelUp {

	public UILabel 			lblPlayerName;
}
