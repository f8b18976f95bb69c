using UnityEngine;

/// <summary>
/// Message box telling the player their ranking position went up after a game, with the new
/// position; its positive button publishes the change to friends.
/// </summary>
public class UIMCSPositionChangedBox : UIMCSMessageBox {

	public UILabel lblPosition;

	/// <summary>
	/// position is 1-based, as the leaderboard counts it.
	/// </summary>
	public void setPosition(int position) {
		lblPosition.text = position.ToString();
	}
}
