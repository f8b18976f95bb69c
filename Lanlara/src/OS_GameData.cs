using UnityEngine;

/// <summary>
/// Root of the game's data managers (player data, level, unit and commander data), made once by
/// the start scene and kept across scene loads; destroyed when the game is reset or the tutorial
/// restarts, so that fresh copies are made.
/// </summary>
public class OS_GameData : MonoBehaviour {
	void Awake() {
		DontDestroyOnLoad(this);
	}
}
