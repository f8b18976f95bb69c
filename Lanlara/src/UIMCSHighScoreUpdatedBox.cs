using UnityEngine;

/// <summary>
/// Message box telling the player a game set a new high score. It is an ordinary message box: the
/// texts come from setText and the result from its buttons.
/// </summary>
public class UIMCSHighScoreUpdatedBox : UIMCSMessageBox {
}
