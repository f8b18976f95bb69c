using UnityEngine;
using System.Collections;

/// <summary>
/// The in-game pause menu. The game stands still while it is open; callers yield on doPopup and
/// then read retVal.
/// </summary>
public class PauseMenuPopup : MonoBehaviour {

	public enum POPUP_RESULT {
		resume_game,
		retry_game,
		quit_game
	}

	public POPUP_RESULT retVal;

	bool answered;

	public IEnumerator doPopup() {
		answered = false;
		float timeScale = Time.timeScale;
		Time.timeScale = 0;

		while (!answered) {
			yield return null;
		}

		Time.timeScale = timeScale;
	}

	/// <summary>
	/// Button messages of the three buttons.
	/// </summary>
	void onResume() {
		answer(POPUP_RESULT.resume_game);
	}

	void onRetry() {
		answer(POPUP_RESULT.retry_game);
	}

	void onQuit() {
		answer(POPUP_RESULT.quit_game);
	}

	void answer(POPUP_RESULT result) {
		retVal = result;
		answered = true;
	}
}
